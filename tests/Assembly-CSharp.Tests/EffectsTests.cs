/*
 * Tests the world-progress, mover, effect and smaller scene scripts, mostly by adding one
 * component to a bare object. Each test advances simulated time with Host.Step, Host.Run or
 * Host.RunUntil, then checks positions, colours, animator flags, played clips and logged errors.
 * Random.InitState seeds the tests whose scripts draw random values, which keeps runs repeatable.
 * The two Near overloads give vector and colour comparisons a tolerance. The last two tests build
 * the main player and carry it on a platform, swapping it for a dummy rider while the platform
 * moves.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>World progress (J33), movers and effects (J34) and the remaining scene scripts (J35).</summary>
public class EffectsTests : SceneTest
{
    /// <summary>
    /// Uses a default distance tolerance of 1e-3; callers widen it where movement lands between
    /// frames, as the waypoint test does with 0.01.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// Compares each channel (r, g, b and a) within 1e-4.
    /// </summary>
    static void Near(Color expected, Color actual) =>
        Assert.True(Math.Abs(expected.r - actual.r) < 1e-4f && Math.Abs(expected.g - actual.g) < 1e-4f
            && Math.Abs(expected.b - actual.b) < 1e-4f && Math.Abs(expected.a - actual.a) < 1e-4f,
            $"expected {expected}, got {actual}");

    // ----- J33 world progress -----

    [Fact]
    public void TerrainStartsWhiteAndTintsTowardGreenByProgressPercent()
    {
        var terrain = new Material();
        terrain.SetColor("_Color", Color.red); // left on the asset by an earlier play session
        var changer = Add<TerrainColorChanger>("TerrainColorChanger");
        changer.terrainMaterial = terrain;

        Host.Step();
        // The first frame resets the material to white, whatever it held before.
        Near(Color.white, terrain.GetColor("_Color"));

        changer.SetProgress(45);
        Host.Step();
        // 45 percent moves white toward green by 0.45: red and blue fall from 1 to 0.55 while
        // green stays at 1.
        Near(new Color(0.55f, 1f, 0.55f), terrain.GetColor("_Color"));

        changer.SetProgress(250);
        Host.Step();
        // 250 is clamped, so the colour stops at full green instead of overshooting.
        Near(Color.green, terrain.GetColor("_Color"));
    }

    [Fact]
    public void ProgressReplacesAShareOfTheStillDeadTreesAndRemovesRunes()
    {
        var terrainA = new GameObject("TerrainA");
        var normalTree = Host.Prefab(new GameObject("NormalTree"));
        // Places four dead trees along x at z 5 and three runes; positions are saved first because
        // replaced trees are destroyed.
        var dead = Enumerable.Range(0, 4).Select(i => Marker("ETree", new Vector3(10 * i, 0, 5))).ToArray();
        var positions = dead.Select(t => t.transform.position).ToArray();
        for (int i = 0; i < 3; i++) Marker("Rune", new Vector3(0, 0, 10 * i));
        var changer = Add<TerrainColorChanger>("TerrainColorChanger");
        changer.normalTreePrefab = new[] { normalTree };
        changer.terrainA = terrainA;
        Host.Step();

        // Half of 4 dead trees means 2 are replaced; 0.7 of 3 runes is 2.1, floored to 2 removed.
        changer.UpdateTreeReplacements(0.5f);
        changer.UpdateRuneRemovals(0.7f);
        Host.Step();

        Assert.Equal(2, GameObject.FindGameObjectsWithTag("ETree").Length);
        var grown = terrainA.transform.Cast<Transform>().ToList();
        Assert.Equal(new[] { "NormalTree(Clone)", "NormalTree(Clone)" }, grown.Select(t => t.name));
        // Each new NormalTree stands exactly where a destroyed dead tree stood and is parented
        // under terrainA.
        Assert.Equal(positions.Where((p, i) => dead[i] == null), grown.Select(t => t.position));
        Assert.Single(GameObject.FindGameObjectsWithTag("Rune")); // floor(0.7 * 3) = 2 removed

        // The share applies to the trees still dead: half of the 2 left is 1.
        changer.UpdateTreeReplacements(0.5f);
        Host.Step();
        Assert.Single(GameObject.FindGameObjectsWithTag("ETree"));
        // Three grown trees in total: two from the first call and one from the second.
        Assert.Equal(3, terrainA.transform.childCount);
    }

    [Fact]
    public void LightBlendsFromOrangeTowardTargetColourByProgress()
    {
        var sun = Add<Light>("Directional Light");
        var fog = Add<FogColorChanger>("FogColorChanger");
        fog.directionalLight = sun;
        fog.targetColor = Color.blue;
        Host.Step();

        fog.ChangeLightColor(0.5f);
        // At the halfway blend each channel is the mean of the starting orange and blue, so blue's
        // 255 lifts b to 134.5/255 while red and green are halved.
        Near(new Color(100f / 255f, 50.5f / 255f, 134.5f / 255f), sun.color);

        // A factor of 3 is clamped, giving the pure target colour.
        fog.ChangeLightColor(3f);
        Near(Color.blue, sun.color);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FogColorChangerReportsAMissingLight()
    {
        Add<FogColorChanger>("FogColorChanger");
        Host.Step();
        // With no light assigned, the script logs an error containing this text.
        Assert.Contains(Host.Errors, e => e.Contains("Directional Light is not assigned"));
    }

    // ----- J34 movers and effects -----

    [Fact]
    public void ArrowsBladesAndMissilesFlyAlongTheirForwardAtMoveSpeed()
    {
        var arrow = Add<ArrowMove>("Arrow");
        arrow.moveSpeed = 30;
        // Yaw 90 makes forward +x, so 30 units in one second end at (30,0,0).
        arrow.transform.rotation = Quaternion.Euler(0, 90, 0);
        var blade = Add<BladeMove>("Blade");
        blade.moveSpeed = 20;
        blade.transform.position = new Vector3(5, 1, 5);
        // Yaw -135 points forward along normalized (-1,0,-1), so 20 units carry it to about
        // (-9.14,1,-9.14).
        blade.transform.rotation = Quaternion.Euler(0, -135, 0);
        var missile = Add<MissileMove>("Missile");
        missile.moveSpeed = 50;
        missile.transform.position = new Vector3(0, 2, 0);
        // Pitch -30 tilts forward upward: 50 units give 25 up (sin 30) and about 43.3 ahead (cos
        // 30).
        missile.transform.rotation = Quaternion.Euler(-30, 0, 0);

        Host.Run(1f);

        Near(new Vector3(30, 0, 0), arrow.transform.position);
        Near(new Vector3(5, 1, 5) + new Vector3(-1, 0, -1).normalized * 20, blade.transform.position);
        Near(new Vector3(0, 2 + 25, 50 * (float)System.Math.Cos(System.Math.PI / 6)), missile.transform.position);
    }

    static MeteorMove Meteor(AudioClip sound, Vector3 position)
    {
        var meteor = Add<MeteorMove>("Meteor");
        // The explosion it spawns is found later by the name Explosion(Clone).
        meteor.destroyEffect = Host.Prefab(new GameObject("Explosion"));
        meteor.destroySound = sound;
        meteor.transform.position = position;
        return meteor;
    }

    [Fact]
    public void MeteorLandsNearThePlayerAndBurstsAfterSevenSeconds()
    {
        Random.InitState(7);
        // Places a Player marker, which the meteor is expected to land near.
        Marker("Player", new Vector3(100, 0, 50));
        var sound = new AudioClip();
        var meteor = Meteor(sound, new Vector3(100, 150, 50));

        Host.Run(6.9f);
        Vector3 landed = meteor.transform.position;
        // By 6.9 s it has come down from 150 to y -0.7 and waits there; the burst comes between
        // 6.9 and 7.1 s.
        Assert.Equal(-0.7f, landed.y, 4);
        Assert.InRange(landed.x, 100 - 80, 100 + 80);
        Assert.InRange(landed.z, 50 + 10 - 80, 50 + 10 + 80); // 10 ahead of the player, then scattered
        Assert.Empty(AudioSource.Played);

        Host.Run(0.2f);
        // By 7.1 s the meteor is gone and its sound has played once; the explosion sits where it
        // landed and is gone within another 0.6 s.
        Assert.True(meteor == null);
        Assert.Equal(new[] { sound }, AudioSource.Played);
        Near(landed, GameObject.Find("Explosion(Clone)").transform.position);

        Host.Run(0.6f);
        Assert.Null(GameObject.Find("Explosion(Clone)"));
    }

    [Fact]
    public void MeteorBurstsOnItsFirstCollision()
    {
        Random.InitState(7);
        Marker("Player", Vector3.zero);
        var ground = Add<BoxCollider>("Ground");
        ground.size = new Vector3(1000, 1, 1000);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        var sound = new AudioClip();
        var meteor = Meteor(sound, new Vector3(0, 150, 0));
        // A sphere collider of radius 2 lets it strike the ground box, whose top is at y 0.
        meteor.gameObject.AddComponent<SphereCollider>().radius = 2;

        Assert.True(Host.RunUntil(() => meteor == null, 5f));
        Assert.Equal(new[] { sound }, AudioSource.Played);
        // The burst is placed at the impact, between -0.7 and 2.5 in height.
        Assert.InRange(GameObject.Find("Explosion(Clone)").transform.position.y, -0.7f, 2.5f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MagicBombArmsAfterThreeAndAHalfSecondsAndVanishesOnePointSixLater()
    {
        var bomb = Make("MagicBomb", typeof(SphereCollider), typeof(AudioSource), typeof(MagicBomb));
        var blast = bomb.GetComponent<SphereCollider>();
        var audio = bomb.GetComponent<AudioSource>();

        Host.Run(3.4f);
        Assert.False(blast.enabled);
        Assert.False(audio.enabled);

        Host.Run(0.2f);
        // Arming falls between 3.4 and 3.6 s, and the collider and audio switch on together.
        Assert.True(blast.enabled);
        Assert.True(audio.enabled);

        Host.Run(1.4f);
        Assert.True(bomb != null);
        Host.Run(0.2f);
        // The object is destroyed between 5.0 and 5.2 s, about 1.6 s after arming at roughly 3.5
        // s.
        Assert.True(bomb == null);
    }

    [Fact]
    public void TrapRisesAboutThreeUnitsThenStops()
    {
        var trap = Add<TrapMove>("Trap");
        trap.transform.position = new Vector3(4, -3, 2);

        Host.Run(1f);
        Vector3 top = trap.transform.position;
        // Starting at y -3, it rises about three units in a second, stops just below 0, and keeps
        // its x.
        Assert.InRange(top.y, -0.1f, 0.01f);
        Assert.Equal(4f, top.x);

        Host.Run(1f);
        // A second later it has not moved at all.
        Assert.Equal(top, trap.transform.position);
    }

    [Fact]
    public void LineStretchesAlongItsUpAxisToTargetLengthKeepingOneEnd()
    {
        var line = Add<StrechLine>("Line");
        line.targetLength = 3;
        line.stretchSpeed = 1;
        line.transform.position = new Vector3(0, 5, 0);
        line.transform.rotation = Quaternion.Euler(0, 0, 90); // local up points to world -x
        line.transform.localScale = new Vector3(0.5f, 1, 0.5f);

        Host.Run(1f);
        // After 1 s at speed 1 the y scale grows from 1 to 2, and the object moves half that
        // growth, 0.5, along its local up (world -x), so the far end stays put.
        Near(new Vector3(0.5f, 2, 0.5f), line.transform.localScale);
        Near(new Vector3(-0.5f, 5, 0), line.transform.position);

        Host.Run(3f);
        Near(new Vector3(0.5f, 3, 0.5f), line.transform.localScale);
        // Length stops at 3, which is 2 units of growth, so the centre sits 1 unit along -x.
        Near(new Vector3(-1, 5, 0), line.transform.position);
    }

    [Fact]
    public void RotateTurnsCounterclockwiseSeenFromAbove()
    {
        var spinner = Add<Rotate>("Spinner");
        spinner.speed = 90;

        Host.Run(1f);

        // 90 degrees per second for one second turns forward from +z to -x, a left turn seen from
        // above, and leaves up unchanged.
        Near(-Vector3.right, spinner.transform.forward);
        Near(Vector3.up, spinner.transform.up);
    }

    [Fact]
    public void MountainCopiesTakeRandomWholeDegreeYaws()
    {
        Random.InitState(5);
        // Five copies of one prefab at 100-unit spacing each choose their own yaw in the first
        // frame.
        var prefab = Host.Prefab(new GameObject("Mountain", typeof(Mountain)));
        var copies = Enumerable.Range(0, 5)
            .Select(i => Object.Instantiate(prefab, new Vector3(100 * i, 0, 0), Quaternion.identity)).ToList();

        Host.Step();

        foreach (var m in copies)
        {
            Near(Vector3.up, m.transform.up);
            float yaw = m.transform.eulerAngles.y;
            // The yaw is a whole number of degrees, with 0.01 of slack for float conversion.
            Assert.True(Math.Abs(yaw - Math.Round(yaw)) < 0.01, $"yaw {yaw}");
        }
        // At least two copies differ, so the yaw is not shared.
        Assert.True(copies.Select(m => Math.Round(m.transform.eulerAngles.y)).Distinct().Count() > 1);
    }

    [Fact]
    public void CameraShakeJittersAroundItsPlaceAndReturnsExactly()
    {
        Random.InitState(3);
        var rig = new GameObject("CameraRig");
        rig.transform.position = new Vector3(10, 0, 0);
        var shaker = Add<CameraShake>("Main Camera");
        // Parents the camera under a rig at x 10, so the localPosition checks measure the offset,
        // not the world position.
        shaker.transform.SetParent(rig.transform);
        var home = new Vector3(0, 2, -5);
        shaker.transform.localPosition = home;
        Host.Step();

        shaker.Shake(0.5f, 0.3f);
        bool moved = false;
        for (int frame = 0; frame < 20; frame++)
        {
            Vector3 p = shaker.transform.localPosition;
            // The jitter stays within 0.3 of home on x and y, and z is left at -5.
            Assert.InRange(p.x, -0.3f, 0.3f);
            Assert.InRange(p.y, 1.7f, 2.3f);
            Assert.Equal(-5f, p.z);
            moved |= p != home;
            Host.Step();
        }
        Assert.True(moved);

        // After the 0.5 s shake plus a margin, the camera is back exactly on its home offset.
        Host.Run(0.3f);
        Assert.Equal(home, shaker.transform.localPosition);
    }

    // ----- J35 the rest -----

    [Fact]
    public void HealRockCoreReturnsFortySecondsAfterItIsTaken()
    {
        var rock = new GameObject("HealRock", typeof(HealRock));
        var core = new GameObject("Core");
        core.transform.SetParent(rock.transform);
        Host.Step();

        for (int round = 0; round < 2; round++)
        {
            core.SetActive(false); // the player takes the core
            // The core stays off until 40 s (off at 39.9, on at 40.1), and the two rounds show the
            // timer starts again.
            Host.Run(39.9f);
            Assert.False(core.activeSelf);
            Host.Run(0.2f);
            Assert.True(core.activeSelf);
        }
    }

    static Creature Creature(GameObject spit, AudioClip spitSound)
    {
        var creature = new GameObject("Creature", typeof(Animator), typeof(Creature)).GetComponent<Creature>();
        var firePoint = new GameObject("FirePoint");
        firePoint.transform.SetParent(creature.transform);
        // Puts FirePoint one unit up and one ahead of the creature; the spit is expected to appear
        // there.
        firePoint.transform.localPosition = new Vector3(0, 1, 1);
        creature.moveSpeed = 3;
        creature.spit = spit;
        creature.spitSound = spitSound;
        return creature;
    }

    [Fact]
    public void CreatureChasesANearPlayerAndSpitsFromItsFirePoint()
    {
        Random.InitState(11);
        Marker("Player", new Vector3(0, 0, 30));
        var sound = new AudioClip();
        var creature = Creature(Host.Prefab(new GameObject("Spit")), sound);

        // Runs until the first spit clone appears, for at most 30 s.
        Assert.True(Host.RunUntil(() => GameObject.Find("Spit(Clone)") != null, 30f));

        var anim = creature.GetComponent<Animator>();
        Assert.True(anim.GetBool("Move"));
        Assert.True(anim.GetBool("Attack2"));
        Assert.Equal(new[] { sound }, AudioSource.Played);
        // The creature has closed part of the 30 units on z without reaching the player and has
        // not strayed in x.
        Assert.InRange(creature.transform.position.z, 0.1f, 29f);
        Assert.Equal(0f, creature.transform.position.x, 4);
        Transform firePoint = creature.transform.Find("FirePoint");
        Transform spit = GameObject.Find("Spit(Clone)").transform;
        Near(firePoint.position, spit.position);
        // The spit appears at the fire point facing +z, toward the player.
        Near(Vector3.forward, spit.forward);
    }

    [Fact]
    public void CreatureWithNoPlayerStaysAndThrowsNothing()
    {
        Random.InitState(11);
        var creature = Creature(Host.Prefab(new GameObject("Spit")), new AudioClip());
        // With no player, the creature does not move and logs no errors.
        Host.Run(2f);
        Near(Vector3.zero, creature.transform.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CreatureFarFromThePlayerWalksToADummyWaypoint()
    {
        Random.InitState(11);
        // Puts the player 500 away, so the creature heads for the Dummy waypoint instead.
        Marker("Player", new Vector3(0, 0, 500));
        var waypoint = Marker("Dummy", new Vector3(8, 0, 6));
        var creature = Creature(Host.Prefab(new GameObject("Spit")), new AudioClip());

        Host.Run(2f); // 6 of the 10 units at 3 per second
        // The distance to (8,0,6) is 10, so 6 units along (0.8,0,0.6) give (4.8,0,3.6).
        Near(new Vector3(4.8f, 0, 3.6f), creature.transform.position, 0.01f);
        Near(new Vector3(0.8f, 0, 0.6f), creature.transform.forward);

        Host.Run(2f);
        // Four seconds would carry it 12 units, but it stops on the waypoint and clears Move.
        Near(waypoint.transform.position, creature.transform.position);
        Assert.False(creature.GetComponent<Animator>().GetBool("Move"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnimalWalksOnTheGroundTowardASpawnPointWithinFiftyUnits()
    {
        Random.InitState(1);
        var ground = Add<BoxCollider>("Ground");
        ground.size = new Vector3(1000, 1, 1000);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        Marker("SpawnP", new Vector3(-60, 0, 0)); // too far to pick
        var animal = new GameObject("Deer", typeof(CharacterController), typeof(Animator), typeof(AnimalController));
        animal.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
        animal.GetComponent<AnimalController>().moveSpeed = 4;

        Host.Run(0.5f);
        // With only a spawn point out of range, the animal stays at the origin and does not walk.
        Near(Vector3.zero, animal.transform.position);
        Assert.False(animal.GetComponent<Animator>().GetBool("Walk"));

        Marker("SpawnP", new Vector3(20, 0, 0));
        // A spawn point 20 away is in range: within a second at speed 4 the animal covers 3 to 4
        // units along +x, stays on the ground at y 0, and faces +x.
        Host.Run(1f);

        Vector3 p = animal.transform.position;
        Assert.InRange(p.x, 3f, 4.01f);
        Assert.Equal(0f, p.y, 3);
        Assert.Equal(0f, p.z, 3);
        Assert.True(animal.GetComponent<Animator>().GetBool("Walk"));
        Assert.InRange(Vector3.Angle(Vector3.right, animal.transform.forward), 0f, 2f);
    }

    [Fact]
    public void SpawnPointsSwapTheirStartingPlacesEveryInterval()
    {
        Random.InitState(4);
        var places = new[] { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(0, 0, 10) };
        var points = places.Select(p => Marker("SpawnP", p)).ToArray();
        Add<SpawnPointController>("SpawnPointController").interval = 5;
        // Returns the current positions in marker order.
        Func<Vector3[]> now = () => points.Select(p => p.transform.position).ToArray();

        // Nothing changes before the 5 s interval.
        Host.Run(4.9f);
        Assert.Equal(places, now());

        Assert.True(Host.RunUntil(() => !now().SequenceEqual(places), 30f));
        // Once they change, the same three places are occupied: sorting both lists shows a
        // permutation, not new positions.
        Assert.Equal(places.OrderBy(p => p.x).ThenBy(p => p.z), now().OrderBy(p => p.x).ThenBy(p => p.z));
    }

    [Fact]
    public void NameCanvasTurnsLevelToAPlayerThatAppearsLater()
    {
        var canvas = Add<NameCanvas>("NameCanvas");
        canvas.transform.position = new Vector3(0, 3, 0);
        Host.Step();
        // With no player, the canvas keeps facing +z.
        Near(Vector3.forward, canvas.transform.forward);

        Marker("Player", new Vector3(-4, 0, 0));
        Host.Step();

        // A player that appears later at (-4,0,0) is found, and the canvas turns level toward it,
        // facing -x despite the 3-unit height difference.
        Near(-Vector3.right, canvas.transform.forward);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NavigatorKeepsTurningLevelTowardThePlayer()
    {
        var player = Marker("Player", new Vector3(0, 10, -5));
        var navigator = Add<Navigator>("Navigator");
        Host.Step();
        // A player 10 above and 5 behind gives forward -z, so the height is ignored.
        Near(-Vector3.forward, navigator.transform.forward);

        player.transform.position = new Vector3(3, -2, 0);
        Host.Step();
        // Moving the player to (3,-2,0) turns the navigator to +x on the next frame.
        Near(Vector3.right, navigator.transform.forward);
    }

    [Fact]
    public void ObeliskKeepsTheNumberItWasGiven()
    {
        var first = Add<ObjectNumber>("Obelisk");
        var second = Add<ObjectNumber>("Obelisk");
        Host.Step();

        // Each object keeps its own number, so setting the second does not change the first.
        first.ObeliskNumberIn(1);
        second.ObeliskNumberIn(2);
        Host.Step();

        Assert.Equal(1, first.ObeliskNumberOut());
        Assert.Equal(2, second.ObeliskNumberOut());
    }

    [Fact]
    public void CursorIsHiddenAndRelockedEveryFrame()
    {
        Add<CursorLockHide>("CursorLockHide");
        Host.Step();
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // A lock released from outside is restored on the next frame.
        Cursor.lockState = CursorLockMode.None;
        Host.Step();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void WingEventPlaysTheWingSound()
    {
        var wing = Add<Wing>("Angel");
        wing.wingSound = new AudioClip();
        Host.Step();

        wing.WingA(); // animation event of the flap clip

        Assert.Equal(new[] { wing.wingSound }, AudioSource.Played);
    }

    [Fact]
    public void DummyPlayerReceivesThePlayerAnimationEvents()
    {
        var dummy = new GameObject("DummyPlayer", typeof(Animator), typeof(DummyPlayer));
        Host.Step();

        // These are event names the player's clips fire, and the check passes only if sending them
        // to the dummy logs no error.
        foreach (var animationEvent in new[] { "AttackDelay", "ShieldE", "DamageDelay" })
            dummy.SendMessage(animationEvent); // as the player's clips fire them

        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ItemGetFliesToThePlayerFasterAndFasterWithoutOvershooting()
    {
        Hub();
        var player = Player(Vector3.zero);
        var item = Add<ItemGet>("Item");
        item.moveSpeed = 2;
        item.transform.position = new Vector3(10, 0, 0);
        Host.Run(1f);
        // Speed starts at 2 and grows by 1 per second, so the distance after 1 s is 2 + 0.5 = 2.5,
        // leaving x at 7.5.
        Assert.Equal(10 - 2.5f, item.transform.position.x, 0.05f); // 2 units/s, rising by 1 each second
        Assert.Equal(0f, item.transform.position.y);

        player.transform.position = new Vector3(0, 0, 5);
        // The item follows the player after it moves and arrives exactly on its position.
        Assert.True(Host.RunUntil(() => item.transform.position == player.transform.position, 5f));
        Host.Run(1f);
        // A further second leaves the item on the player, not past it.
        Assert.Equal(player.transform.position, item.transform.position);
        Assert.Empty(Host.Errors);
    }

    static Transform RailPoint(Vector3 at, float yaw = 0)
    {
        var point = Make("RailPoint").transform;
        point.position = at;
        point.rotation = Quaternion.Euler(0, yaw, 0);
        return point;
    }

    /// <summary>A platform with its trigger and the dummy rider that stands on it.</summary>
    static GameObject Platform(string name)
    {
        var platform = Make(name, typeof(MeshRenderer));
        var trigger = platform.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // A 3 by 3 trigger at the platform's origin; the rail tests expect the player to be on it
        // at the first frame.
        trigger.size = new Vector3(3, 1, 3);
        // A child named DummyPlayer, found again by name for the rail's dummyPlayer field.
        Scenes.Child(platform, "DummyPlayer");
        return platform;
    }

    [Fact]
    public void RailMoverRidesTheHiddenPlayerOutThenBackOnTheNextRide()
    {
        var player = BuildMain().gameObject;
        var mainCamera = player.GetComponent<PlayerAction>().mainCamera2;
        mainCamera.AddComponent<Aura2API.AuraCamera>();
        var subCamera = Make("SubCamera", typeof(Camera), typeof(Aura2API.AuraCamera));
        subCamera.SetActive(false);
        var platform = Platform("Cube");
        var rail = platform.AddComponent<RailMover>();
        // The first ride goes out along railPoints to (10,0,10), and the next ride uses
        // railPoints2 back to the origin.
        rail.railPoints = new[] { RailPoint(new Vector3(0, 0, 10)), RailPoint(new Vector3(10, 0, 10)) };
        rail.railPoints2 = new[] { RailPoint(new Vector3(0, 0, 10)), RailPoint(Vector3.zero) };
        rail.player = player;
        rail.dummyPlayer = platform.transform.Find("DummyPlayer").gameObject;
        rail.mainCamera = mainCamera;
        rail.subCamera = subCamera;
        rail.rideSound = new AudioClip { name = "ride" };
        rail.rideMat = new[] { new Material { name = "Idle" }, new Material { name = "Riding" } };
        var mesh = platform.GetComponent<MeshRenderer>();

        Host.Step(); // the player stands on the platform
        Assert.Contains(AudioSource.Played, c => c?.name == "ride");
        Assert.Equal("Riding", mesh.sharedMaterial.name);
        // After a little over one second, the real player is hidden, the dummy rides, and the sub
        // camera replaces the main one.
        Host.Run(1.05f);
        Assert.False(player.activeSelf);
        Assert.True(rail.dummyPlayer.activeSelf);
        Assert.True(subCamera.activeSelf);
        Assert.False(mainCamera.activeSelf);

        Assert.True(Host.RunUntil(() => player.activeSelf, 6f));
        // Arrival at the last rail point restores the player and the main camera, hides the dummy,
        // and puts the idle material back.
        Assert.True(Vector3.Distance(new Vector3(10, 0, 10), player.transform.position) < 0.2f);
        Assert.True(mainCamera.activeSelf);
        Assert.False(subCamera.activeSelf);
        Assert.False(rail.dummyPlayer.activeSelf);
        Assert.Equal("Idle", mesh.sharedMaterial.name);

        Host.Run(14f); // the platform stays shut for 15 s
        Assert.True(player.activeSelf);
        // Then, within 3 s, the player, still on the platform, is taken again.
        Assert.True(Host.RunUntil(() => !player.activeSelf, 3f));
        Assert.True(Host.RunUntil(() => player.activeSelf, 6f));
        Assert.True(Vector3.Distance(Vector3.zero, player.transform.position) < 0.2f); // the way back
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RailMover2RidesTheHiddenPlayerAlongItsRailAndAgain()
    {
        var player = BuildMain().gameObject;
        var platform = Platform("Lift");
        var rail = platform.AddComponent<RailMover2>();
        // Two points 10 apart on z at height 10; the last one has yaw 90.
        rail.railPoints = new[] { RailPoint(new Vector3(0, 10, 0)), RailPoint(new Vector3(0, 10, 10), 90) };
        rail.player = player;
        rail.dummyPlayer = platform.transform.Find("DummyPlayer").gameObject;

        Host.Step();
        // The dummy is off at first and takes over after about a second.
        Assert.False(rail.dummyPlayer.activeSelf);
        Host.Run(1.05f);
        Assert.False(player.activeSelf);
        Assert.True(rail.dummyPlayer.activeSelf);
        Host.Run(1f);
        // After a second of riding, the hidden player's position equals the platform's.
        Assert.Equal(platform.transform.position, player.transform.position); // the hidden player rides along

        Assert.True(Host.RunUntil(() => player.activeSelf, 6f));
        Assert.True(Vector3.Distance(new Vector3(0, 10, 10), player.transform.position) < 0.2f);
        Assert.Equal(90f, platform.transform.eulerAngles.y, 3); // snapped to the last point
        // The CharacterController is enabled again when the player is restored.
        Assert.True(player.GetComponent<CharacterController>().enabled);
        Assert.False(rail.dummyPlayer.activeSelf);

        // Still standing on the platform, the player boards again and rides the rail from its start.
        Assert.True(Host.RunUntil(() => !player.activeSelf, 2f));
        // The platform returns to its first point before the second ride ends at the last point.
        Assert.True(Host.RunUntil(() => Vector3.Distance(new Vector3(0, 10, 0), platform.transform.position) < 0.2f, 4f));
        Assert.True(Host.RunUntil(() => player.activeSelf, 6f));
        Assert.True(Vector3.Distance(new Vector3(0, 10, 10), player.transform.position) < 0.2f);
        Assert.Empty(Host.Errors);
    }
}
