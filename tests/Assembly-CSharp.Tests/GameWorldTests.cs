using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J29-J31, J35 world scripts in "Main": spawners, distance culling, pickups, radars.</summary>
public class GameWorldTests : SceneTest
{
    // ----- scene pieces -----

    static GameObject Prefab(string name) => Host.Prefab(new GameObject(name));

    static int Count(Transform parent, string name) => parent.Cast<Transform>().Count(t => t.name == name + "(Clone)");

    // ----- J30 EnemySpawn -----

    static EnemySpawn Angels()
    {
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
        Assert.Equal(400, Count(spawn.transform, "Angel"));
        Assert.Equal(100, Count(spawn.transform, "Angel2"));
        Assert.Equal(0, Count(spawn.transform, "ArchAngel"));
        Assert.All(spawn.transform.Cast<Transform>(), t =>
        {
            Assert.InRange(t.position.y, 200, 399);
            Assert.InRange(t.position.x, -2400, 2399);
        });

        foreach (var t in spawn.transform.Cast<Transform>().Take(300)) Object.Destroy(t.gameObject);
        Host.Step();
        Assert.Equal(200, spawn.transform.childCount);
        Host.Run(10f);
        Assert.Equal(400, spawn.transform.childCount); // refilled one at most a frame, up to 400
        Assert.Equal(0, Count(spawn.transform, "ArchAngel"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemySpawnAddsArchAngelsFromLevelNine()
    {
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
        var player = Player(new Vector3(10, 0, 20));
        var spawn = Add<MeteorSpawn>("MeteorSpawn");
        spawn.player = player;
        spawn.meteor = new[] { Prefab("Meteor") };
        var manager = Hub();
        Host.Run(1f);
        Assert.True(manager.GameStart());
        Assert.Equal(20, spawn.transform.childCount);
        Assert.All(spawn.transform.Cast<Transform>(), t =>
        {
            Assert.InRange(t.position.x, 10, 109);
            Assert.InRange(t.position.y, 600, 999);
        });
    }

    // ----- J30/J31 WallObjectSpawn -----

    static GameObject SpawnPoint(Vector3 at)
    {
        var p = new GameObject("SpawnP");
        p.tag = "SpawnP";
        p.transform.position = at;
        return p;
    }

    static WallObjectSpawn Ruins()
    {
        var spawn = Add<WallObjectSpawn>("WallObjectSpawn");
        var wall = new GameObject("Wall");
        new GameObject("Stone").transform.SetParent(wall.transform);
        spawn.wallPrefab = new[] { Host.Prefab(wall) };
        return spawn;
    }

    [Fact]
    public void WallObjectSpawnSinks400RuinsOnTheSpawnPoints()
    {
        Hub();
        Player(Vector3.zero);
        SpawnPoint(new Vector3(10, 5, 0));
        SpawnPoint(new Vector3(-20, 5, 30));
        var spawn = Ruins();
        Host.Step();
        var walls = spawn.transform.Cast<Transform>().ToList();
        Assert.Equal(400, walls.Count);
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
        SpawnPoint(new Vector3(50, 0, 0));
        SpawnPoint(new Vector3(500, 0, 0));
        var spawn = Ruins();
        Host.Step();
        var near = spawn.transform.Cast<Transform>().Where(w => w.position.x == 50).ToList();
        var far = spawn.transform.Cast<Transform>().Where(w => w.position.x == 500).ToList();
        Assert.All(near, w => Assert.True(w.gameObject.activeSelf && w.GetChild(0).gameObject.activeSelf));
        Assert.All(far, w => Assert.False(w.gameObject.activeSelf));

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
        GameObject Tree(float x)
        {
            var t = new GameObject("Tree");
            t.transform.position = new Vector3(x, 0, 0);
            t.transform.SetParent(forest.transform);
            return t;
        }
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
        Assert.True(forest.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    // ----- J35 ItemGet -----

    [Fact]
    public void ItemGetFliesToThePlayerFasterAndFasterWithoutOvershooting()
    {
        Hub();
        var player = Player(Vector3.zero);
        var item = Add<ItemGet>("Item");
        item.moveSpeed = 2;
        item.transform.position = new Vector3(10, 0, 0);
        Host.Run(1f);
        Assert.Equal(10 - 2.5f, item.transform.position.x, 0.05f); // 2 units/s, rising by 1 each second
        Assert.Equal(0f, item.transform.position.y);

        player.transform.position = new Vector3(0, 0, 5);
        Assert.True(Host.RunUntil(() => item.transform.position == player.transform.position, 5f));
        Host.Run(1f);
        Assert.Equal(player.transform.position, item.transform.position);
        Assert.Empty(Host.Errors);
    }

    // ----- J29 EnemyRader3 / EnemyRader4 -----

    [Fact]
    public void EnemyRader3And4TouchTreesAndRuinsWithoutMovingTheirOwner()
    {
        Hub();
        var owner = new GameObject("Enemy");
        foreach (var rader in new[] { typeof(EnemyRader3), typeof(EnemyRader4) })
        {
            var r = Make(rader.Name, typeof(SphereCollider), rader);
            r.GetComponent<SphereCollider>().isTrigger = true;
            r.transform.SetParent(owner.transform);
        }
        Host.Run(0.1f);

        var tree = Make("Tree", typeof(BoxCollider));
        tree.tag = "Tree";
        var ruin = Make("Ruin", typeof(BoxCollider));
        ruin.tag = "Ruin";
        Host.Run(0.1f);
        Assert.Equal(Vector3.zero, owner.transform.position);
        Assert.Equal(Quaternion.identity, owner.transform.rotation);
        Assert.Empty(Host.Errors);
    }
}
