using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>World progress (J33), movers and effects (J34) and the remaining scene scripts (J35).</summary>
public class EffectsTests : SceneTest
{
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");

    static void Near(Color expected, Color actual) =>
        Assert.True(Math.Abs(expected.r - actual.r) < 1e-4f && Math.Abs(expected.g - actual.g) < 1e-4f
            && Math.Abs(expected.b - actual.b) < 1e-4f && Math.Abs(expected.a - actual.a) < 1e-4f,
            $"expected {expected}, got {actual}");

    static GameObject Tagged(string name, string tag, Vector3 position)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        return go;
    }

    // ----- J33 world progress -----

    [Fact]
    public void TerrainStartsWhiteAndTintsTowardGreenByProgressPercent()
    {
        var terrain = new Material();
        terrain.SetColor("_Color", Color.red); // left on the asset by an earlier play session
        var changer = Add<TerrainColorChanger>("TerrainColorChanger");
        changer.terrainMaterial = terrain;

        Host.Step();
        Near(Color.white, terrain.GetColor("_Color"));

        changer.SetProgress(45);
        Host.Step();
        Near(new Color(0.55f, 1f, 0.55f), terrain.GetColor("_Color"));

        changer.SetProgress(250);
        Host.Step();
        Near(Color.green, terrain.GetColor("_Color"));
    }

    [Fact]
    public void ProgressReplacesAShareOfTheStillDeadTreesAndRemovesRunes()
    {
        var terrainA = new GameObject("TerrainA");
        var normalTree = Host.Prefab(new GameObject("NormalTree"));
        var dead = Enumerable.Range(0, 4).Select(i => Tagged("DeadTree", "ETree", new Vector3(10 * i, 0, 5))).ToArray();
        var positions = dead.Select(t => t.transform.position).ToArray();
        for (int i = 0; i < 3; i++) Tagged("Rune", "Rune", new Vector3(0, 0, 10 * i));
        var changer = Add<TerrainColorChanger>("TerrainColorChanger");
        changer.normalTreePrefab = new[] { normalTree };
        changer.terrainA = terrainA;
        Host.Step();

        changer.UpdateTreeReplacements(0.5f);
        changer.UpdateRuneRemovals(0.7f);
        Host.Step();

        Assert.Equal(2, GameObject.FindGameObjectsWithTag("ETree").Length);
        var grown = terrainA.transform.Cast<Transform>().ToList();
        Assert.Equal(new[] { "NormalTree(Clone)", "NormalTree(Clone)" }, grown.Select(t => t.name));
        Assert.Equal(positions.Where((p, i) => dead[i] == null), grown.Select(t => t.position));
        Assert.Single(GameObject.FindGameObjectsWithTag("Rune")); // floor(0.7 * 3) = 2 removed

        // The share applies to the trees still dead: half of the 2 left is 1.
        changer.UpdateTreeReplacements(0.5f);
        Host.Step();
        Assert.Single(GameObject.FindGameObjectsWithTag("ETree"));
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
        Near(new Color(100f / 255f, 50.5f / 255f, 134.5f / 255f), sun.color);

        fog.ChangeLightColor(3f);
        Near(Color.blue, sun.color);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FogColorChangerReportsAMissingLight()
    {
        Add<FogColorChanger>("FogColorChanger");
        Host.Step();
        Assert.Contains(Host.Errors, e => e.Contains("Directional Light is not assigned"));
    }

    // ----- J34 movers and effects -----

    [Fact]
    public void ArrowsBladesAndMissilesFlyAlongTheirForwardAtMoveSpeed()
    {
        var arrow = Add<ArrowMove>("Arrow");
        arrow.moveSpeed = 30;
        arrow.transform.rotation = Quaternion.Euler(0, 90, 0);
        var blade = Add<BladeMove>("Blade");
        blade.moveSpeed = 20;
        blade.transform.position = new Vector3(5, 1, 5);
        blade.transform.rotation = Quaternion.Euler(0, -135, 0);
        var missile = Add<MissileMove>("Missile");
        missile.moveSpeed = 50;
        missile.transform.position = new Vector3(0, 2, 0);
        missile.transform.rotation = Quaternion.Euler(-30, 0, 0);

        Host.Run(1f);

        Near(new Vector3(30, 0, 0), arrow.transform.position);
        Near(new Vector3(5, 1, 5) + new Vector3(-1, 0, -1).normalized * 20, blade.transform.position);
        Near(new Vector3(0, 2 + 25, 50 * (float)System.Math.Cos(System.Math.PI / 6)), missile.transform.position);
    }

    static MeteorMove Meteor(AudioClip sound, Vector3 position)
    {
        var meteor = Add<MeteorMove>("Meteor");
        meteor.destroyEffect = Host.Prefab(new GameObject("Explosion"));
        meteor.destroySound = sound;
        meteor.transform.position = position;
        return meteor;
    }

    [Fact]
    public void MeteorLandsNearThePlayerAndBurstsAfterSevenSeconds()
    {
        Random.InitState(7);
        Tagged("Player", "Player", new Vector3(100, 0, 50));
        var sound = new AudioClip();
        var meteor = Meteor(sound, new Vector3(100, 150, 50));

        Host.Run(6.9f);
        Vector3 landed = meteor.transform.position;
        Assert.Equal(-0.7f, landed.y, 4);
        Assert.InRange(landed.x, 100 - 80, 100 + 80);
        Assert.InRange(landed.z, 50 + 10 - 80, 50 + 10 + 80); // 10 ahead of the player, then scattered
        Assert.Empty(AudioSource.Played);

        Host.Run(0.2f);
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
        Tagged("Player", "Player", Vector3.zero);
        var ground = Add<BoxCollider>("Ground");
        ground.size = new Vector3(1000, 1, 1000);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        var sound = new AudioClip();
        var meteor = Meteor(sound, new Vector3(0, 150, 0));
        meteor.gameObject.AddComponent<SphereCollider>().radius = 2;

        Assert.True(Host.RunUntil(() => meteor == null, 5f));
        Assert.Equal(new[] { sound }, AudioSource.Played);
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
        Assert.True(blast.enabled);
        Assert.True(audio.enabled);

        Host.Run(1.4f);
        Assert.True(bomb != null);
        Host.Run(0.2f);
        Assert.True(bomb == null);
    }

    [Fact]
    public void TrapRisesAboutThreeUnitsThenStops()
    {
        var trap = Add<TrapMove>("Trap");
        trap.transform.position = new Vector3(4, -3, 2);

        Host.Run(1f);
        Vector3 top = trap.transform.position;
        Assert.InRange(top.y, -0.1f, 0.01f);
        Assert.Equal(4f, top.x);

        Host.Run(1f);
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
        Near(new Vector3(0.5f, 2, 0.5f), line.transform.localScale);
        Near(new Vector3(-0.5f, 5, 0), line.transform.position);

        Host.Run(3f);
        Near(new Vector3(0.5f, 3, 0.5f), line.transform.localScale);
        Near(new Vector3(-1, 5, 0), line.transform.position);
    }

    [Fact]
    public void RotateTurnsCounterclockwiseSeenFromAbove()
    {
        var spinner = Add<Rotate>("Spinner");
        spinner.speed = 90;

        Host.Run(1f);

        Near(-Vector3.right, spinner.transform.forward);
        Near(Vector3.up, spinner.transform.up);
    }

    [Fact]
    public void MountainCopiesTakeRandomWholeDegreeYaws()
    {
        Random.InitState(5);
        var prefab = Host.Prefab(new GameObject("Mountain", typeof(Mountain)));
        var copies = Enumerable.Range(0, 5)
            .Select(i => Object.Instantiate(prefab, new Vector3(100 * i, 0, 0), Quaternion.identity)).ToList();

        Host.Step();

        foreach (var m in copies)
        {
            Near(Vector3.up, m.transform.up);
            float yaw = m.transform.eulerAngles.y;
            Assert.True(Math.Abs(yaw - Math.Round(yaw)) < 0.01, $"yaw {yaw}");
        }
        Assert.True(copies.Select(m => Math.Round(m.transform.eulerAngles.y)).Distinct().Count() > 1);
    }

    [Fact]
    public void CameraShakeJittersAroundItsPlaceAndReturnsExactly()
    {
        Random.InitState(3);
        var rig = new GameObject("CameraRig");
        rig.transform.position = new Vector3(10, 0, 0);
        var shaker = Add<CameraShake>("Main Camera");
        shaker.transform.SetParent(rig.transform);
        var home = new Vector3(0, 2, -5);
        shaker.transform.localPosition = home;
        Host.Step();

        shaker.Shake(0.5f, 0.3f);
        bool moved = false;
        for (int frame = 0; frame < 20; frame++)
        {
            Vector3 p = shaker.transform.localPosition;
            Assert.InRange(p.x, -0.3f, 0.3f);
            Assert.InRange(p.y, 1.7f, 2.3f);
            Assert.Equal(-5f, p.z);
            moved |= p != home;
            Host.Step();
        }
        Assert.True(moved);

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
        Tagged("Player", "Player", new Vector3(0, 0, 30));
        var sound = new AudioClip();
        var creature = Creature(Host.Prefab(new GameObject("Spit")), sound);

        Assert.True(Host.RunUntil(() => GameObject.Find("Spit(Clone)") != null, 30f));

        var anim = creature.GetComponent<Animator>();
        Assert.True(anim.GetBool("Move"));
        Assert.True(anim.GetBool("Attack2"));
        Assert.Equal(new[] { sound }, AudioSource.Played);
        Assert.InRange(creature.transform.position.z, 0.1f, 29f);
        Assert.Equal(0f, creature.transform.position.x, 4);
        Transform firePoint = creature.transform.Find("FirePoint");
        Transform spit = GameObject.Find("Spit(Clone)").transform;
        Near(firePoint.position, spit.position);
        Near(Vector3.forward, spit.forward);
    }

    [Fact]
    public void CreatureFarFromThePlayerWalksToADummyWaypoint()
    {
        Random.InitState(11);
        Tagged("Player", "Player", new Vector3(0, 0, 500));
        var waypoint = Tagged("Waypoint", "Dummy", new Vector3(8, 0, 6));
        var creature = Creature(Host.Prefab(new GameObject("Spit")), new AudioClip());

        Host.Run(2f); // 6 of the 10 units at 3 per second
        Near(new Vector3(4.8f, 0, 3.6f), creature.transform.position, 0.01f);
        Near(new Vector3(0.8f, 0, 0.6f), creature.transform.forward);

        Host.Run(2f);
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
        Tagged("SpawnP", "SpawnP", new Vector3(-60, 0, 0)); // too far to pick
        var animal = new GameObject("Deer", typeof(CharacterController), typeof(Animator), typeof(AnimalController));
        animal.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
        animal.GetComponent<AnimalController>().moveSpeed = 4;

        Host.Run(0.5f);
        Near(Vector3.zero, animal.transform.position);
        Assert.False(animal.GetComponent<Animator>().GetBool("Walk"));

        Tagged("SpawnP", "SpawnP", new Vector3(20, 0, 0));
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
        var points = places.Select(p => Tagged("SpawnP", "SpawnP", p)).ToArray();
        Add<SpawnPointController>("SpawnPointController").interval = 5;
        Func<Vector3[]> now = () => points.Select(p => p.transform.position).ToArray();

        Host.Run(4.9f);
        Assert.Equal(places, now());

        Assert.True(Host.RunUntil(() => !now().SequenceEqual(places), 30f));
        Assert.Equal(places.OrderBy(p => p.x).ThenBy(p => p.z), now().OrderBy(p => p.x).ThenBy(p => p.z));
    }

    [Fact]
    public void NameCanvasTurnsLevelToAPlayerThatAppearsLater()
    {
        var canvas = Add<NameCanvas>("NameCanvas");
        canvas.transform.position = new Vector3(0, 3, 0);
        Host.Step();
        Near(Vector3.forward, canvas.transform.forward);

        Tagged("Player", "Player", new Vector3(-4, 0, 0));
        Host.Step();

        Near(-Vector3.right, canvas.transform.forward);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NavigatorKeepsTurningLevelTowardThePlayer()
    {
        var player = Tagged("Player", "Player", new Vector3(0, 10, -5));
        var navigator = Add<Navigator>("Navigator");
        Host.Step();
        Near(-Vector3.forward, navigator.transform.forward);

        player.transform.position = new Vector3(3, -2, 0);
        Host.Step();
        Near(Vector3.right, navigator.transform.forward);
    }

    [Fact]
    public void ObeliskKeepsTheNumberItWasGiven()
    {
        var first = Add<ObjectNumber>("Obelisk");
        var second = Add<ObjectNumber>("Obelisk");
        Host.Step();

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

        foreach (var animationEvent in new[] { "AttackDelay", "ShieldE", "DamageDelay" })
            dummy.SendMessage(animationEvent); // as the player's clips fire them

        Assert.Empty(Host.Errors);
    }
}
