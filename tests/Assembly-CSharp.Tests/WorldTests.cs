/*
 * Builds small scenes from plain GameObjects, markers and prefabs, then advances them through Host
 * and checks what the world scripts did. The facts check spawner fill counts and positions,
 * refills after kills, distance-based activation and collider switching, and props that freeze or
 * are removed depending on what lies under them. The static helpers are shared by every fact.
 * KillAndRefill takes its snapshot before destroying, so replacements can be told apart
 * afterwards. Two facts seed Random, and one sets a PlayerPrefs key, so that random outcomes and
 * saved counts give fixed numbers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J30 spawners, J31 distance culling, J32 props settling by raycast, in "Main".</summary>
public class WorldTests : SceneTest
{
    // ----- scene pieces -----

    static GameObject Prefab(string name, string tag = "Untagged")
    {
        // The tag is set before the object goes to Host.Prefab, so its clones carry it too; the
        // treasure fact relies on this to make chests count as "Box" objects.
        var go = new GameObject(name) { tag = tag };
        return Host.Prefab(go);
    }

    /// <summary>A flat slab whose top face is at the given height.</summary>
    static GameObject Slab(string tag, Vector3 center, float top, Vector3 size)
    {
        var go = new GameObject(tag) { tag = tag };
        // A BoxCollider is centred on its transform, so putting the centre half the height below
        // top puts the upper face exactly at top; e.g. top 229.95 and height 1 gives a centre at y
        // 229.45.
        go.transform.position = new Vector3(center.x, top - size.y / 2, center.z);
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>A prop as the prefabs hold it: a Rigidbody, the script, and a "Point" child at its foot.</summary>
    static GameObject Prop<T>(string name, Vector3 position) where T : MonoBehaviour
    {
        var go = new GameObject(name, typeof(Rigidbody), typeof(T));
        // The child is parented while both objects sit at the origin, so its local position is
        // zero and it follows the prop to position, marking the prop's foot.
        new GameObject("Point").transform.SetParent(go.transform);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Instantiated copies get the "(Clone)" suffix, so this counts only clones of the named prefab
    /// and ignores other children.
    /// </summary>
    static int Count(Transform parent, string name) => parent.Cast<Transform>().Count(t => t.name == name + "(Clone)");

    /// <summary>
    /// The result is a list snapshot, so destroying or adding children later does not change a list
    /// already taken.
    /// </summary>
    static List<Transform> Children(Component c) => c.transform.Cast<Transform>().ToList();

    /// <summary>Kills some of the spawner's children, plays half a second, and returns the replacements.</summary>
    static List<Transform> KillAndRefill(Component spawner, int kills)
    {
        // The snapshot comes first because Object.Destroy takes effect only at the end of the
        // frame; after the run, the set difference leaves exactly the objects created during it.
        var before = Children(spawner);
        foreach (var t in before.Take(kills)) Object.Destroy(t.gameObject);
        Host.Run(0.5f);
        // Except drops every transform present before, and the destroyed ones no longer exist, so
        // only replacements remain.
        return Children(spawner).Except(before).ToList();
    }

    /// <summary>
    /// A half-open square on x and z only: -half is inside and +half is outside, so with half 2400,
    /// x = -2400 passes and x = 2400 fails; y is not checked.
    /// </summary>
    static bool OnMap(Vector3 p, int half) => p.x >= -half && p.x < half && p.z >= -half && p.z < half;

    // ----- J30 spawners -----

    [Fact]
    public void EnemySpawn2DraugrFillsFortyAtSpawnPointsAndRefillsOnePerFrame()
    {
        // With a single spawn point, every spawned Draugr is expected exactly at its position.
        var point = Marker("SpawnP", new Vector3(10, 2, 20));
        var spawner = Add<EnemySpawn2>("Draugr");
        spawner.enemyAngel = new[] { Prefab("Draugr") };

        Host.Step();
        Assert.Equal(40, spawner.transform.childCount);
        Assert.All(Children(spawner), t => Assert.Equal(point.transform.position, t.position));

        // Three kills are expected to leave 38, not 37, after two steps: the kills land at the end
        // of the first step and one replacement arrives in the second.
        foreach (var t in Children(spawner).Take(3)) Object.Destroy(t.gameObject);
        Host.Step(); // the kills land at the end of this frame
        Host.Step();
        Assert.Equal(38, spawner.transform.childCount);
        // Half a second is far more than the two frames needed to go from 38 back to the cap of
        // 40.
        Host.Run(0.5f);
        Assert.Equal(40, spawner.transform.childCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawn2NameSelectsCreatureLiftFlameFillAndNothingForOtherNames()
    {
        var point = Marker("SpawnP", new Vector3(5, 1, 5));
        var creatures = Add<EnemySpawn2>("CreatureSpawn");
        creatures.enemyAngel = new[] { Prefab("Creature") };
        var flames = Add<EnemySpawn2>("FlameSpawn");
        flames.enemyAngel = new[] { Prefab("Flame") };
        var other = Add<EnemySpawn2>("Spawner");
        other.enemyAngel = new[] { Prefab("Thing") };

        Host.Step();
        // The creature spawner is expected to hold a single child, lifted 0.5 above the marker,
        // after the first step.
        Assert.Equal(point.transform.position + new Vector3(0, 0.5f, 0), Children(creatures).Single().position);
        Assert.Equal(80, flames.transform.childCount);
        Assert.Equal(270f, Children(flames)[0].eulerAngles.x, 0.1f); // lying at -90 on X
        // An object name matching none of the handled names yields no children, even with a prefab
        // assigned.
        Assert.Equal(0, other.transform.childCount);

        KillAndRefill(flames, 5); // FlameSpawn has no refill
        Assert.Equal(75, flames.transform.childCount);
        // 31 after the first step and the half-second run is still under the cap of 50, so this
        // checks the one-per-frame rate rather than the limit.
        Assert.Equal(31, creatures.transform.childCount); // one per frame towards 50
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawn2TreasureSpawnTopsUpBoxTaggedObjectsSceneWide()
    {
        Marker("SpawnP", Vector3.zero);
        // With 597 tagged markers, the 600 total and 3 spawned children show the spawner topping
        // up the count of "Box"-tagged objects across the whole scene, not just its own children.
        for (int i = 0; i < 597; i++) Marker("Box", new Vector3(i, 0, 0));
        var spawner = Add<EnemySpawn2>("TreasureSpawn");
        spawner.enemyAngel = new[] { Prefab("Chest", "Box") };

        Host.Run(0.5f);
        Assert.Equal(3, spawner.transform.childCount);
        Assert.Equal(600, GameObject.FindGameObjectsWithTag("Box").Length);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawn3KeepsFiveAtDummy2Points()
    {
        // Two Dummy2 markers at different positions; the final assertion accepts a child at either
        // one.
        var points = new[] { Marker("Dummy2", new Vector3(1, 0, 1)), Marker("Dummy2", new Vector3(-40, 3, 7)) }
            .Select(p => p.transform.position).ToList();
        var spawner = Add<EnemySpawn3>("Spawner");
        spawner.enemyAngel = Prefab("Enemy");

        Host.Step();
        Assert.Equal(5, spawner.transform.childCount);
        // Exactly two replacements are expected, and the count must return to five, not exceed it.
        var fresh = KillAndRefill(spawner, 2);
        Assert.Equal(2, fresh.Count);
        Assert.Equal(5, spawner.transform.childCount);
        Assert.All(Children(spawner), t => Assert.Contains(t.position, points));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawn4KeepsTenFlyersAndReplacementsComeHigher()
    {
        var spawner = Add<EnemySpawn4>("Spawner");
        spawner.enemyAngel = Prefab("Angel");

        Host.Step();
        Assert.Equal(10, spawner.transform.childCount);
        // Initial flyers are expected at y exactly 200 and anywhere inside the ±2400 square.
        Assert.All(Children(spawner), t => Assert.True(t.position.y == 200 && OnMap(t.position, 2400)));
        var fresh = KillAndRefill(spawner, 3);
        Assert.Equal(3, fresh.Count);
        Assert.Equal(10, spawner.transform.childCount);
        // Replacements are expected between 450 (inclusive) and 490 (exclusive), well above the
        // initial 200.
        Assert.All(fresh, t => Assert.True(t.position.y >= 450 && t.position.y < 490 && OnMap(t.position, 2400)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawn5StartsFiftySnakesAtSpawnPointsOtherPrefabsGrowAtHeight230()
    {
        var point = Marker("SpawnP", new Vector3(3, 4, 5));
        var snakes = Add<EnemySpawn5>("SnakeSpawn");
        snakes.golemEnemy = Prefab("Snake");
        var golems = Add<EnemySpawn5>("GolemSpawn");
        golems.golemEnemy = Prefab("Golem");

        Host.Step();
        Assert.Equal(50, snakes.transform.childCount);
        Assert.All(Children(snakes), t => Assert.Equal(point.transform.position, t.position));
        // Same component with a different object name: GolemSpawn is expected to have a single
        // child after one step, at height 230, while SnakeSpawn fills fifty at the marker.
        var golem = Children(golems).Single();
        Assert.True(golem.position.y == 230 && OnMap(golem.position, 2400));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawn7StartsFiftySatyrsAtSpawnPointsAndRefillsAtHeight230()
    {
        var point = Marker("SpawnP", new Vector3(-8, 0, 12));
        var spawner = Add<EnemySpawn7>("SatyrSpawn");
        spawner.satyr = Prefab("Satyr");

        Host.Step();
        Assert.Equal(50, spawner.transform.childCount);
        Assert.All(Children(spawner), t => Assert.Equal(point.transform.position, t.position));
        var fresh = KillAndRefill(spawner, 2);
        Assert.Equal(50, spawner.transform.childCount);
        // Replacements are expected at a random map position at height 230, not at the spawn
        // marker where the initial fifty stand.
        Assert.All(fresh, t => Assert.True(t.position.y == 230 && OnMap(t.position, 2400)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawn8KeepsThirtyAtSpawnPoints()
    {
        var point = Marker("SpawnP", new Vector3(100, 5, -100));
        var spawner = Add<EnemySpawn8>("Spawner");
        spawner.enemyAngel = Prefab("Enemy");

        Host.Step();
        Assert.Equal(30, spawner.transform.childCount);
        // Exactly four replacements for four kills, keeping the total at thirty.
        Assert.Equal(4, KillAndRefill(spawner, 4).Count);
        Assert.Equal(30, spawner.transform.childCount);
        Assert.All(Children(spawner), t => Assert.Equal(point.transform.position, t.position));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WormSpawnKeepsFiveEggsDroppingFromHeight250()
    {
        var spawner = Add<WormSpawn>("WormSpawn");
        // The egg prefab is built by Prop, so each clone carries a Rigidbody, the WormEgg script
        // and a Point child, as the settling facts below use.
        spawner.wormEgg = Host.Prefab(Prop<WormEgg>("WormEgg", Vector3.zero));

        Host.Step();
        Assert.Equal(5, spawner.transform.childCount);
        var fresh = KillAndRefill(spawner, 2);
        Assert.Equal(2, fresh.Count);
        Assert.Equal(5, spawner.transform.childCount);
        // Both the initial eggs and the replacements are checked at height 250 after the run.
        Assert.All(Children(spawner), t => Assert.True(t.position.y == 250 && OnMap(t.position, 2400)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DummySpawnScattersFiftyOnceWithoutRefill()
    {
        var spawner = Add<DummySpawn>("DummySpawn");
        spawner.dummy = Prefab("Dummy");

        Host.Step();
        Assert.Equal(50, spawner.transform.childCount);
        // The scatter is expected between heights 270 and 480 and inside the ±2300 square.
        Assert.All(Children(spawner), t => Assert.True(t.position.y >= 270 && t.position.y < 480 && OnMap(t.position, 2300)));
        KillAndRefill(spawner, 10);
        // Ten kills with no replacement leave 40 of the 50.
        Assert.Equal(40, spawner.transform.childCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ObjectSpawnScattersHundredOfEachThenTopsUpToThirty()
    {
        var spawner = Add<ObjectSpawn>("ObjectSpawn");
        spawner.building = new[] { Prefab("Morigami"), Prefab("Village") };

        Host.Step();
        Assert.Equal(100, Children(spawner).Count(t => t.name == "Morigami(Clone)"));
        Assert.Equal(100, Children(spawner).Count(t => t.name == "Village(Clone)"));
        // All two hundred buildings are expected at height 130 inside the ±2300 square.
        Assert.All(Children(spawner), t => Assert.True(t.position.y == 130 && OnMap(t.position, 2300)));

        // Killing 172 of 200 leaves 28; exactly two replacements bring it to 30, so the top-up
        // target is far below the initial scatter.
        var fresh = KillAndRefill(spawner, 172);
        Assert.Equal(2, fresh.Count);
        Assert.Equal(30, spawner.transform.childCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ElephantSpawnPlacesOneBossAtItsPose()
    {
        var spawner = Add<ElephantSpawn>("ElephantSpawn");
        // The pose is set before the run, and the boss is expected to copy both the position and
        // the 90 degree yaw.
        spawner.transform.position = new Vector3(50, 10, -20);
        spawner.transform.rotation = Quaternion.Euler(0, 90, 0);
        spawner.elephantBoss = Prefab("ElephantBoss");

        Host.Run(0.5f);
        var boss = Children(spawner).Single();
        Assert.Equal(spawner.transform.position, boss.position);
        Assert.Equal(90f, boss.eulerAngles.y, 3);
        Assert.Empty(Host.Errors);
    }

    // ----- J30 EnemySpawn -----

    static EnemySpawn Angels()
    {
        // The three prefabs have distinct names, so Count can tell the kinds apart among the
        // children.
        var spawn = Add<EnemySpawn>("EnemySpawn");
        spawn.enemyAngel = Prefab("Angel");
        spawn.enemyAngel2 = Prefab("Angel2");
        spawn.archAngel = Prefab("ArchAngel");
        return spawn;
    }

    [Fact]
    public void EnemySpawnFillsTheSkyThenRefillsBelow400()
    {
        Hub();
        var spawn = Angels();
        Host.Step();
        // 500 in total after one step: 400 Angel and 100 Angel2, with no arch angels at the
        // starting level.
        Assert.Equal(400, Count(spawn.transform, "Angel"));
        Assert.Equal(100, Count(spawn.transform, "Angel2"));
        Assert.Equal(0, Count(spawn.transform, "ArchAngel"));
        Assert.All(spawn.transform.Cast<Transform>(), t =>
        {
            // Assert.InRange is inclusive at both ends, so y from 200 to 399 and x from -2400 to
            // 2399 are accepted.
            Assert.InRange(t.position.y, 200, 399);
            Assert.InRange(t.position.x, -2400, 2399);
        });

        foreach (var t in spawn.transform.Cast<Transform>().Take(300)) Object.Destroy(t.gameObject);
        Host.Step();
        // 300 of 500 destroyed; after one step the deferred destroys have landed and 200 remain,
        // with no refill yet.
        Assert.Equal(200, spawn.transform.childCount);
        Host.Run(10f);
        // The refill stops at 400, below the initial 500, so the refill limit and the initial fill
        // differ.
        Assert.Equal(400, spawn.transform.childCount); // refilled one at most a frame, up to 400
        Assert.Equal(0, Count(spawn.transform, "ArchAngel"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawnAddsArchAngelsFromLevelNine()
    {
        // A fixed seed makes the random arch-angel draw give exactly 3 at this level.
        Random.InitState(9);
        var hub = Hub();
        Host.Step();
        hub.AddExp(3600); // level 1 -> 9
        var spawn = Angels();
        Host.Step();
        Assert.Equal(3, Count(spawn.transform, "ArchAngel"));

        foreach (var t in spawn.transform.Cast<Transform>().Take(300)) Object.Destroy(t.gameObject);
        Host.Run(10f);
        Assert.True(Count(spawn.transform, "ArchAngel") > 3); // refills bring arch angels from level 5
    }

    // ----- J30 MeteorSpawn -----

    [Fact]
    public void MeteorSpawnKeepsTwentyMeteorsAboveThePlayerDuringTheGame()
    {
        // The player at x 10 is the origin for the expected meteor range below.
        var player = Player(new Vector3(10, 0, 20));
        var spawn = Add<MeteorSpawn>("MeteorSpawn");
        spawn.player = player;
        spawn.meteor = new[] { Prefab("Meteor") };
        var manager = Hub();
        Host.Run(1f);
        // The Hub is expected to report the game as started after one second, so the meteor count
        // is checked while the game runs.
        Assert.True(manager.GameStart());
        Assert.Equal(20, spawn.transform.childCount);
        Assert.All(spawn.transform.Cast<Transform>(), t =>
        {
            // x from 10 to 109 is an offset of 0 to 99 from the player's x; meteors are expected
            // 600 to 999 high.
            Assert.InRange(t.position.x, 10, 109);
            Assert.InRange(t.position.y, 600, 999);
        });
    }

    // ----- J30/J31 WallObjectSpawn -----

    static WallObjectSpawn Ruins()
    {
        var spawn = Add<WallObjectSpawn>("WallObjectSpawn");
        var wall = new GameObject("Wall");
        // The wall prefab has a "Stone" child; the culling fact checks that this child is active
        // on nearby ruins.
        new GameObject("Stone").transform.SetParent(wall.transform);
        spawn.wallPrefab = new[] { Host.Prefab(wall) };
        return spawn;
    }

    [Fact]
    public void WallObjectSpawnSinks400RuinsOnTheSpawnPoints()
    {
        Hub();
        Player(Vector3.zero);
        Marker("SpawnP", new Vector3(10, 5, 0));
        Marker("SpawnP", new Vector3(-20, 5, 30));
        var spawn = Ruins();
        Host.Step();
        var walls = spawn.transform.Cast<Transform>().ToList();
        Assert.Equal(400, walls.Count);
        // Each wall is expected 2 below its marker's y of 5, at one of the two markers; the next
        // two lines require both markers to be used.
        Assert.All(walls, w => Assert.Contains(w.position, new[] { new Vector3(10, 3, 0), new Vector3(-20, 3, 30) }));
        Assert.Contains(walls, w => w.position.x == 10);
        Assert.Contains(walls, w => w.position.x == -20);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WallObjectSpawnShowsOnlyRuinsWithin100OfThePlayer()
    {
        Hub();
        var player = Player(Vector3.zero);
        // The marker at x 50 is inside 100 of the player at the origin, and the one at 500 is
        // outside.
        Marker("SpawnP", new Vector3(50, 0, 0));
        Marker("SpawnP", new Vector3(500, 0, 0));
        var spawn = Ruins();
        Host.Step();
        var near = spawn.transform.Cast<Transform>().Where(w => w.position.x == 50).ToList();
        var far = spawn.transform.Cast<Transform>().Where(w => w.position.x == 500).ToList();
        Assert.All(near, w => Assert.True(w.gameObject.activeSelf && w.GetChild(0).gameObject.activeSelf));
        Assert.All(far, w => Assert.False(w.gameObject.activeSelf));

        // At x 450 the player is 50 from the far ruins and 400 from the near ones; 0.55 s covers a
        // half-second check.
        player.transform.position = new Vector3(450, 0, 0);
        Host.Run(0.55f);
        Assert.All(near, w => Assert.False(w.gameObject.activeSelf));
        Assert.All(far, w => Assert.True(w.gameObject.activeSelf));
        Assert.Empty(Host.Errors);
    }

    // ----- J31 TreeErase -----

    [Fact]
    public void TreeEraseShowsOnlyTreesWithin100OfThePlayerEveryHalfSecond()
    {
        Hub();
        var player = Player(Vector3.zero);
        var forest = Add<TreeErase>("Forest");
        // The local function parents each tree to the forest object, which is what TreeErase
        // toggles.
        GameObject Tree(float x)
        {
            var t = new GameObject("Tree");
            t.transform.position = new Vector3(x, 0, 0);
            t.transform.SetParent(forest.transform);
            return t;
        }
        // 99 and 101 straddle the 100 radius by one unit each.
        var near = Tree(99);
        var far = Tree(101);
        Host.Step();
        Assert.True(near.activeSelf);
        Assert.False(far.activeSelf);

        player.transform.position = new Vector3(200, 0, 0);
        Host.Run(0.45f);
        Assert.True(near.activeSelf); // not checked yet
        Host.Run(0.1f);
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf);
        // Only the children are toggled; the forest object itself stays active.
        Assert.True(forest.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    // ----- J31 distance culling -----

    [Fact]
    public void ColliderManagerSwitchesEachTreeColliderByThePlayersDistanceToIt()
    {
        var player = Marker("Player", new Vector3(94, 0, 0));
        // The player at x 94 is 6 from this tree, while the far tree is about 137 away.
        var tree = Slab("Tree", new Vector3(100, 0, 0), 0.5f, Vector3.one).GetComponent<BoxCollider>();
        var farTree = Slab("Tree", new Vector3(0, 0, 100), 0.5f, Vector3.one).GetComponent<BoxCollider>();
        // A "Rock"-tagged collider is expected to stay enabled whatever its distance.
        var rock = Slab("Rock", new Vector3(200, 0, 0), 10, Vector3.one).GetComponent<BoxCollider>();
        Add<ColliderManager>("ColliderManager");

        Host.Step();
        Assert.True(tree.enabled);
        Assert.False(farTree.enabled);
        Assert.True(rock.enabled);
        player.transform.position = new Vector3(6, 0, 92); // 10 from the far tree: on the threshold
        Host.Step();
        // From (6, 0, 92) the near tree is about 131 away, so its collider is switched off.
        Assert.False(tree.enabled);
        Assert.True(farTree.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyObjectEraseKeepsOnlyChildrenWithin200OfThePlayer()
    {
        var player = Marker("Player", Vector3.zero);
        var group = Add<EnemyObjectErase>("Enemies");
        // The player starts 150 from Near and 300 from Far.
        var near = Marker("Near", new Vector3(150, 0, 0));
        var far = Marker("Far", new Vector3(0, 0, 300));
        near.transform.SetParent(group.transform);
        far.transform.SetParent(group.transform);

        Host.Step();
        Assert.True(near.activeSelf);
        Assert.False(far.activeSelf);
        // At (0, 0, 250) Near is about 292 away and Far 50, so their states swap.
        player.transform.position = new Vector3(0, 0, 250);
        Host.Step();
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WallNearEnablesEachWallOnlyWithinFiveOnItsOwnAxis()
    {
        // wallX starts 4 from the player on x but 20 on z and is expected enabled; wallZ at the
        // origin is 12 on x and 20 on z and is expected disabled.
        var player = Marker("Player", new Vector3(12, 0, 20));
        var wallX = new GameObject("BoxX", typeof(BoxCollider), typeof(WallNear));
        wallX.transform.position = new Vector3(8, 0, 0);
        var wallZ = new GameObject("BoxZ", typeof(BoxCollider), typeof(WallNear));

        Host.Step();
        Assert.True(wallX.GetComponent<BoxCollider>().enabled);
        Assert.False(wallZ.GetComponent<BoxCollider>().enabled);
        // At (30, 0, -3) wallX is 22 away on x and disabled, while wallZ is 3 away on z and
        // enabled, so the results follow x for BoxX and z for BoxZ.
        player.transform.position = new Vector3(30, 0, -3);
        Host.Step();
        Assert.False(wallX.GetComponent<BoxCollider>().enabled);
        Assert.True(wallZ.GetComponent<BoxCollider>().enabled);
        Assert.Empty(Host.Errors);
    }

    // ----- J32 props settle by raycast -----

    [Fact]
    public void ETreeSpawnPlantsHundredLessSavedAndCountsLandedTreesAfterEightSeconds()
    {
        Random.InitState(3);
        // A saved value of 30 is expected to reduce the 100 planted trees to 70 children.
        PlayerPrefs.SetInt("ETREE", 30);
        // Ground only under the west half (x < 0), its top just below the trees' Point (y 230).
        Slab("Ground", new Vector3(-1000.75f, 0, 0), 229.95f, new Vector3(2000.5f, 1, 4002));
        var spawner = Add<ETreeSpawn>("ETreeSpawn");
        spawner.dummy = Host.Prefab(Prop<DestroyTemple>("EssenseTree", Vector3.zero));

        Host.Step();
        Assert.Equal(70, spawner.transform.childCount);
        // Trees with negative x stand over the ground slab, whose top is just under their Point.
        var west = Children(spawner).Where(t => t.position.x < 0).ToList();
        Assert.NotEmpty(west);
        Host.Run(7.5f);
        // After 7.5 s the landed count is still zero; it is expected only after eight seconds.
        Assert.Equal(0, spawner.EtreeNumber());
        // Grounded trees are frozen (kinematic, no gravity) and their DestroyTemple script is
        // disabled.
        Assert.All(west, t => Assert.True(t.GetComponent<Rigidbody>().isKinematic && !t.GetComponent<Rigidbody>().useGravity));
        Assert.All(west, t => Assert.False(t.GetComponent<DestroyTemple>().enabled));
        Host.Run(0.6f);
        // At 8.1 s the count equals the west trees, which are also the only children left.
        Assert.Equal(west.Count, spawner.EtreeNumber());
        Assert.Equal(west, Children(spawner)); // the ungrounded east half was removed after 6 s
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DestroyTempleRemovesPropsUnderMountainsOnOtherThingsFallenOrLongAloft()
    {
        // The mountain spans y 30 to 40, so the temple at y 5 lies beneath it.
        Slab("Mountain", new Vector3(0, 0, 0), 40, new Vector3(4, 10, 4));
        var underMountain = Prop<DestroyTemple>("Temple", new Vector3(0, 5, 0));
        // The rock's top at 4.95 sits just under the temple's Point at y 5.
        Slab("Rock", new Vector3(100, 0, 0), 4.95f, new Vector3(4, 1, 4));
        var onRock = Prop<DestroyTemple>("Temple", new Vector3(100, 5, 0));
        var fallen = Prop<DestroyTemple>("Temple", new Vector3(200, -600, 0));
        var aloft = Prop<DestroyTemple>("Temple", new Vector3(300, 5, 0));

        Host.Step();
        // A destroyed UnityEngine.Object converts to false, so these asserts check that the object
        // was removed.
        Assert.False(underMountain);
        Assert.False(onRock);
        Assert.False(fallen);
        // With nothing below it, the aloft temple survives 5.8 s and is gone by 6.1 s.
        Host.Run(5.8f);
        Assert.True(aloft);
        Host.Run(0.3f);
        Assert.False(aloft);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WormEggFreezesOnGroundAndIsRemovedFromOtherObjectsAfterFourSeconds()
    {
        // The ground's top is at 0, so the egg's Point at 0.5 has ground below it.
        Slab("Ground", Vector3.zero, 0, new Vector3(4, 1, 4));
        var settled = Prop<WormEgg>("WormEgg", new Vector3(0, 0.5f, 0));
        Slab("Rock", new Vector3(50, 0, 0), 0, new Vector3(4, 1, 4));
        var onRock = Prop<WormEgg>("WormEgg", new Vector3(50, 0.5f, 0));
        var body = settled.GetComponent<Rigidbody>();

        Host.Run(0.3f);
        Assert.False(body.isKinematic);
        // The egg freezes between 0.3 and 0.6 s.
        Host.Run(0.3f);
        Assert.True(body.isKinematic);
        Assert.False(body.useGravity);
        // The egg on the rock survives 3.9 s and is removed by 4.1 s, while the egg on the ground
        // stays.
        Host.Run(3.3f);
        Assert.True(onRock);
        Host.Run(0.2f);
        Assert.False(onRock);
        Assert.True(settled);
        Assert.Empty(Host.Errors);
    }
}
