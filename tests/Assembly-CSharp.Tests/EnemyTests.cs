/*
 * Drives the enemy AI scripts through a simulated Main scene and checks their chasing, wandering,
 * attacking, damage, flight and dodging. EnemyScene builds each enemy prefab the way the art lays
 * it out: a body from Scenes.EnemyBody, tagged weapon bones at fixed hierarchy paths, effect
 * prefabs, and the AI component, then freezes it with Host.Prefab. The test classes call BuildMain
 * first to place the player, then spawn enemies. They advance time with Host.Step, Run or RunUntil
 * and read the agent's destination, animator bools, health and positions. Expected damage and
 * health come from GameManager's static points and tables, and each test checks, directly or
 * through the shared hit helper, that Host.Errors is empty.
 */
using System.Linq;
using System.Reflection;
using EnemyAI;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The Main scene's pieces the enemy tests share: the enemy prefabs built as the art holds them
/// (the bones each script looks up by its clone name).
/// </summary>
static class EnemyScene
{
    /// <summary>
    /// Uses identity rotation, so every spawned enemy starts facing world +z; the tests place
    /// enemies along z from a player at the origin.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    /// <summary>A trigger of the given tag (a spell, a claw, a tree) with a box of the given size.</summary>
    public static GameObject Touch(string tag, Vector3 at, float size = 1f)
    {
        // Marker supplies an object with the tag at the position, so the tag is what tells the
        // enemy which kind of hit or obstacle it touched.
        var go = SceneTest.Marker(tag, at);
        // A trigger box lets the marker overlap the enemy's colliders without pushing them; the
        // default size 1 reaches half a unit each way, and the flyer's spell test widens it to 3.
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one * size;
        return go;
    }

    /// <summary>A weapon bone: a trigger box, with the blade points P1-P4 the trail colliders read.</summary>
    public static GameObject Weapon(GameObject root, string path, string tag = "Untagged")
    {
        // The bone at the given path under root gets a BoxCollider; its tag decides which side's
        // weapon it counts as, and enemy scripts find it only at this exact path.
        var weapon = Scenes.Child(root, path, typeof(BoxCollider));
        weapon.tag = tag;
        weapon.GetComponent<BoxCollider>().isTrigger = true;
        // Each blade gets four plain children named P1 to P4 under the weapon bone.
        foreach (var p in new[] { "P1", "P2", "P3", "P4" }) Scenes.Child(weapon, p);
        return weapon;
    }

    /// <summary>
    /// Made into a prefab so an enemy script can clone it during a swing; the EnemyA1 test expects
    /// exactly one clone in the scene after its first attack.
    /// </summary>
    public static GameObject TrailColliderE()
    {
        var trail = new GameObject("TrailColliderE", typeof(MeshFilter), typeof(MeshCollider));
        trail.AddComponent<TrailColliderE>();
        return Host.Prefab(trail);
    }

    public static Animator Anim(GameObject enemy) => enemy.GetComponent<Animator>();

    /// <summary>Where the enemy's NavMeshAgent is walking to, or null without a path.</summary>
    public static Vector3? Goal(GameObject enemy)
    {
        // Reads the enemy's NavMeshAgent, so it is only for enemies that carry one.
        var agent = enemy.GetComponent<NavMeshAgent>();
        // Null means the agent has no path; tests compare the nullable result directly, so a
        // missing path fails an equality with the player's position rather than throwing.
        return agent.hasPath ? agent.destination : null;
    }

    public static float Health(GameObject enemy) => enemy.GetComponent<EnemyHealth>().HealthReturn();

    /// <summary>
    /// Distance on the ground plane only: for a = (3, 5, 4) and b = (0, 0, 0), the heights are
    /// dropped and the result is 5, not the full 3D distance.
    /// </summary>
    public static float Flat(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));

    public static bool Attacking(GameObject enemy) =>
        new[] { "Fire", "Combo", "Combo2" }.Any(Anim(enemy).GetBool);

    /// <summary>The player's swing: the sword's box opens as the attack clip's BoxOn event would.</summary>
    public static void Swing(PlayerAction player)
    {
        // BoxOn opens the sword's box directly, without playing the clip; the one step that
        // follows lets the physics overlap land, so health can be read right after.
        player.BoxOn();
        Host.Step();
    }

    /// <summary>
    /// The sword (SwordCollider) hits for the player's full attack; a spell for magic attack
    /// minus defence and is used up; the third claw for 0.6 of the attack minus defence.
    /// </summary>
    public static void AssertSwordMagicAndClawHits(PlayerAction player, GameObject enemy, float hp, float defence)
    {
        // The first stage expects the full attack point with no defence taken off, then re-reads
        // health so each later expectation is a difference from the health just before it.
        Swing(player);
        Assert.Equal(hp - GameManager.totalAttackPoint, Health(enemy));
        hp = Health(enemy);

        // A quarter second passes before each new hit is placed, and the spell and claw are put
        // one unit above the enemy's origin so they overlap its body.
        Host.Run(0.25f);
        var spell = Touch("Magic1", enemy.transform.position + Vector3.up);
        Host.Step();
        Assert.Equal(hp - (GameManager.currentMagicAttackPoint - defence), Health(enemy));
        // Unity's overloaded == reports a destroyed object as null, so this checks that the spell
        // was used up by the hit.
        Assert.True(spell == null);
        hp = Health(enemy);

        Host.Run(0.25f);
        Touch("Claw3", enemy.transform.position + Vector3.up);
        Host.Step();
        // Worked example: with an attack of 20 and a defence of 5, the third claw takes 20 * 0.6 -
        // 5 = 7; the precision of 3 digits absorbs float rounding in the 0.6 product.
        Assert.Equal(hp - (GameManager.totalAttackPoint * 0.6f - defence), Health(enemy), 3);
        Assert.Empty(Host.Errors);
    }

    // ----- the enemy prefabs -----

    /// <summary>The flying angel (EnemyA) with its right-hand sword, fire point and shield effect.</summary>
    public static GameObject Angel()
    {
        // The angel's body name and sword path must match what EnemyA looks up; the sword is
        // tagged ESword.
        var angel = Scenes.EnemyBody("EnemyAngel");
        Weapon(angel, "000/root/Hips/Spine/Spine1/Spine2/Neck/RightShoulder/RightArm/RightForeArm/RightHand/Sword", "ESword");
        Scenes.Child(angel, "firePoint");
        var ai = angel.AddComponent<EnemyA>();
        // The shield point and both effects are set before Host.Prefab, so every clone carries the
        // same references.
        ai.shieldP = Scenes.Child(angel, "ShieldP");
        ai.bladeEffect = Scenes.Effect("BladeHit");
        ai.fireBlade = Scenes.Effect("FireBlade");
        return Host.Prefab(angel);
    }

    /// <summary>The two-sword angel (EnemyA "EnemyAngel2").</summary>
    public static GameObject Angel2()
    {
        var angel = Scenes.EnemyBody("EnemyAngel2");
        // This neck path has no Spine2, unlike the single-sword angel's, and the second blade is
        // named Sword2; the two-sword test finds both boxes by these same paths.
        const string neck = "000/root/Hips/Spine/Spine1/Neck/";
        Weapon(angel, neck + "RightShoulder/RightArm/RightForeArm/RightHand/Sword", "ESword");
        Weapon(angel, neck + "LeftShoulder/LeftArm/LeftForeArm/LeftHand/Sword2", "ESword");
        Scenes.Child(angel, "firePoint");
        var ai = angel.AddComponent<EnemyA>();
        ai.shieldP = Scenes.Child(angel, "ShieldP");
        ai.bladeEffect = Scenes.Effect("BladeHit");
        ai.fireBlade = Scenes.Effect("FireBlade");
        return Host.Prefab(angel);
    }

    /// <summary>The sword-and-shield knight's rig ("KnightEnemy"), for the scripts other than EnemyA4.</summary>
    public static GameObject KnightRig()
    {
        // Not turned into a prefab here: each caller adds its own AI component first and then
        // calls Host.Prefab itself.
        var knight = Scenes.EnemyBody("KnightEnemy");
        const string arm = "root/root.x/spine_01.x/spine_02.x/spine_03.x/";
        // SwordRooter on the sword points back at the knight's root object, and the sword is
        // tagged BSword.
        Weapon(knight, arm + "shoulder.r/arm_stretch.r/forearm_stretch.r/hand.r/Sword", "BSword").AddComponent<SwordRooter>().rooter = knight;
        // The shield is a trigger box on the left hand; the two-sword variant in the tests puts a
        // second sword under hand.l instead.
        var shield = Scenes.Child(knight, arm + "shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Shield", typeof(BoxCollider));
        shield.GetComponent<BoxCollider>().isTrigger = true;
        return knight;
    }

    public static GameObject KnightA1()
    {
        var knight = KnightRig();
        var ai = knight.AddComponent<EnemyA1>();
        // EnemyA1 and EnemyA2A get the trail blade prefab for their swings, while EnemyA3 below
        // gets only the hit effect.
        ai.trailColliderE = TrailColliderE();
        ai.bladeEffect = Scenes.Effect("BladeHit");
        return Host.Prefab(knight);
    }

    public static GameObject KnightA2A()
    {
        var knight = KnightRig();
        var ai = knight.AddComponent<EnemyA2A>();
        ai.trailColliderE = TrailColliderE();
        ai.bladeEffect = Scenes.Effect("BladeHit");
        return Host.Prefab(knight);
    }

    public static GameObject KnightA3()
    {
        var knight = KnightRig();
        knight.AddComponent<EnemyA3>().bladeEffect = Scenes.Effect("BladeHit");
        return Host.Prefab(knight);
    }

    /// <summary>The Anglerox boss ("BossEnemy", EnemyA2) with a claw in each hand.</summary>
    public static GameObject Anglerox()
    {
        var boss = Scenes.EnemyBody("BossEnemy");
        const string spine = "root/Anglerox_/Anglerox_ Pelvis/Anglerox_ Spine/Anglerox_ Spine1/Anglerox_ Spine2/Anglerox_ Neck/";
        // Both claws are named Cube and told apart only by their path and tag, BossSword for the
        // right hand and BossSword2 for the left; each is rooted to the boss.
        Weapon(boss, spine + "Anglerox_ R Clavicle/Anglerox_ R UpperArm/Anglerox_ R Forearm/Anglerox_ R Hand/Cube", "BossSword").AddComponent<SwordRooter>().rooter = boss;
        Weapon(boss, spine + "Anglerox_ L Clavicle/Anglerox_ L UpperArm/Anglerox_ L Forearm/Anglerox_ L Hand/Cube", "BossSword2").AddComponent<SwordRooter>().rooter = boss;
        boss.AddComponent<EnemyA2>();
        return Host.Prefab(boss);
    }

    /// <summary>The Gobbler boss ("BossGobbler", Boss1), which bites with its head.</summary>
    public static GameObject Gobbler()
    {
        var boss = Scenes.EnemyBody("BossGobbler");
        // The head box is tagged SwordF, the same tag the knight and troll tests use for an ally's
        // blade touching them.
        Weapon(boss, "root/Gobbler_/Gobbler_ Pelvis/Gobbler_ Spine/Gobbler_ Spine1/Gobbler_ Spine2/Gobbler_ Spine3/Gobbler_ Spine4/Gobbler_ Neck/Gobbler_ Head/Cube", "SwordF")
            .AddComponent<SwordRooter>().rooter = boss;
        var ai = boss.AddComponent<Boss1>();
        ai.bladeEffect = Scenes.Effect("BladeHit");
        ai.crackEffect = Scenes.Effect("Crack");
        ai.effectPoint = Scenes.Child(boss, "EffectPoint");
        // Sets Boss1's wander radius to 10 units.
        ai.moveRadius = 10f;
        return Host.Prefab(boss);
    }

    /// <summary>
    /// The winged flyer (EnemyMaster): EnemyA in the air, EnemyA2 on the ground, wings at
    /// "root/pelvis/spine_01/WingA". EnemyA2 finds its weapons only under its own prefab names, so
    /// the flyer carries the orc's rig and name.
    /// </summary>
    public static GameObject Flyer()
    {
        // Built on the OrcEnemy name and ORK rig so EnemyA2's weapon lookup succeeds; EnemyA finds
        // no sword under this name.
        var flyer = Scenes.EnemyBody("OrcEnemy");
        const string ork = "ORK_Reference/ORK_Hips/ORK_Spine/ORK_Spine1/ORK_Spine2/";
        Weapon(flyer, ork + "ORK_RightShoulder/ORK_RightArm/ORK_RightForeArm/ORK_RightHand/Sword/Sword", "BossSword")
            .AddComponent<SwordRooter>().rooter = flyer;
        Scenes.Child(flyer, ork + "ORK_LeftShoulder/ORK_LeftArm/ORK_LeftForeArm/ORK_LeftHand/Shield", typeof(BoxCollider))
            .GetComponent<BoxCollider>().isTrigger = true;
        Scenes.Child(flyer, "firePoint");
        // The wing bone carries its own Animator; the mode test reads its Close bool to see the
        // wings fold on landing.
        Scenes.Child(flyer, "root/pelvis/spine_01/WingA", typeof(Animator));
        var air = flyer.AddComponent<EnemyA>();
        air.shieldP = Scenes.Child(flyer, "ShieldP");
        air.bladeEffect = Scenes.Effect("BladeHit");
        flyer.AddComponent<EnemyA2>();
        var master = flyer.AddComponent<EnemyMaster>();
        // These controllers are empty apart from their names, which the mode tests compare to tell
        // ground mode from air mode.
        master.anim1 = new RuntimeAnimatorController { name = "Ground" };
        master.anim2 = new RuntimeAnimatorController { name = "Air" };
        return Host.Prefab(flyer);
    }

    /// <summary>The spell-casting boss (MagicGod) with its tree radar (EnemyRader2) child.</summary>
    public static GameObject MagicGod()
    {
        var god = Scenes.EnemyBody("MagicGod");
        // Adds three plain fire points, FirePoint1 to FirePoint3, to go with the three spell
        // prefabs set below.
        foreach (var p in new[] { "FirePoint1", "FirePoint2", "FirePoint3" }) Scenes.Child(god, p);
        var ai = god.AddComponent<MagicGod>();
        ai.spell1 = Scenes.Effect("Spell1");
        ai.spell2 = Scenes.Effect("Spell2");
        ai.spell3 = Scenes.Effect("Spell3");
        ai.bladeEffect = Scenes.Effect("BladeHit");
        // The radar is a child of the body, so its trigger moves with the boss; the EnemyRader2
        // script on it handles what the sphere touches.
        Radar(god).AddComponent<EnemyRader2>();
        return Host.Prefab(god);
    }

    /// <summary>The archer boss (SatyrArcher) with its tree radar (EnemyRader5) child.</summary>
    public static GameObject Satyr()
    {
        var satyr = Scenes.EnemyBody("SatyrArcher");
        Scenes.Child(satyr, "FirePoint");
        Weapon(satyr, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/Sword", "BSword");
        var ai = satyr.AddComponent<SatyrArcher>();
        // The arrow is a child of the satyr itself, while the flying arrow is a separate effect
        // prefab.
        ai.arrowObject = Scenes.Child(satyr, "Arrow");
        ai.shootingArrow = Scenes.Effect("ShootingArrow");
        ai.bladeEffect = Scenes.Effect("BladeHit");
        Radar(satyr).AddComponent<EnemyRader5>();
        return Host.Prefab(satyr);
    }

    /// <summary>A radar: a trigger sphere around the body, child of the owner.</summary>
    public static GameObject Radar(GameObject owner)
    {
        var radar = Scenes.Child(owner, "Rader", typeof(SphereCollider));
        // The sphere's centre is one unit above the owner. The tree tests put a 1-unit box at
        // offset (3, 1, 0), exactly 3 from that centre, so with radius 3 the box reaches half a
        // unit inside the sphere.
        radar.transform.localPosition = new Vector3(0, 1, 0);
        var sphere = radar.GetComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 3f;
        return radar;
    }
}

/// <summary>J24 ground fighters: EnemyA1, EnemyA2, EnemyA2A, EnemyA3, EnemyA4 and Boss1.</summary>
public class GroundFighterTests : SceneTest
{
    // ----- EnemyA4: the knight -----

    [Fact]
    public void KnightChasesThePlayerWithItsAgentAndAttacksInRange()
    {
        // The knight starts 12 units ahead; after half a second its agent must be heading for the
        // player's exact position while no attack bool is set yet.
        var player = BuildMain(Vector3.zero);
        var knight = EnemyScene.Spawn(Scenes.Knight(), new Vector3(0, 0, 12));

        Host.Run(0.5f);
        Assert.Equal(player.transform.position, EnemyScene.Goal(knight));
        Assert.False(EnemyScene.Attacking(knight));

        Assert.True(Host.RunUntil(() => EnemyScene.Attacking(knight), 6f));
        // The attack only counts if the knight has closed to within 3.5 units on the ground plane
        // when the first attack bool appears.
        Assert.InRange(EnemyScene.Flat(knight.transform.position, player.transform.position), 0f, 3.5f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KnightFarFromThePlayerWandersToASpawnPointWithinFifty()
    {
        // The player at the origin is 40 units from the knight, which puts the knight in its
        // far-from-player wandering state.
        BuildMain(Vector3.zero);
        // This spawn point is 20 units from the knight; after 10 seconds the knight must stand
        // within 2 units of it.
        var near = Marker("SpawnP", new Vector3(20, 0, 40));
        Marker("SpawnP", new Vector3(0, 0, 120)); // 80 away: never taken
        var knight = EnemyScene.Spawn(Scenes.Knight(), new Vector3(0, 0, 40));

        Host.Run(10f);
        Assert.InRange(EnemyScene.Flat(knight.transform.position, near.transform.position), 0f, 2f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TwoSwordKnightsSlowDownEndsAfterTwoSeconds()
    {
        BuildMain(Vector3.zero);
        var prefab = Scenes.Knight();
        // The name KnightEnemy2, together with a second BSword in the left hand, makes EnemyA4
        // treat this knight as the two-sword variant.
        prefab.name = "KnightEnemy2";
        EnemyScene.Weapon(prefab, "root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Sword", "BSword");
        var knight = EnemyScene.Spawn(prefab, new Vector3(0, 0, 40));
        // One step after spawning comes before InBatTime, so the script has run its first frame on
        // the clone first.
        Host.Step();
        var anim = EnemyScene.Anim(knight);

        knight.GetComponent<EnemyA4>().InBatTime();
        // The slowdown drops animator speed to 0.1; it still holds after 1.9 seconds and is back
        // to 1 after 2.1, which pins its length near 2 seconds.
        Assert.Equal(0.1f, anim.speed);
        Host.Run(1.9f);
        Assert.Equal(0.1f, anim.speed);
        Host.Run(0.2f);
        Assert.Equal(1f, anim.speed);
        knight.GetComponent<EnemyA4>().InBatTime();   // and it can begin again
        Assert.Equal(0.1f, anim.speed);

        // Spawned 20 units to the side of the first knight; a plain single-sword knight must slow
        // down the same way.
        var single = EnemyScene.Spawn(Scenes.Knight(), new Vector3(20, 0, 40));   // one sword slows down too
        Host.Step();
        single.GetComponent<EnemyA4>().InBatTime();
        Assert.Equal(0.1f, EnemyScene.Anim(single).speed);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TwoSwordKnightTakesAnAlliesSwordHit()
    {
        BuildMain(Vector3.zero);
        var prefab = Scenes.Knight();
        prefab.name = "KnightEnemy2";   // no shield to block with
        EnemyScene.Weapon(prefab, "root/root.x/spine_01.x/spine_02.x/spine_03.x/shoulder.l/arm_stretch.l/forearm_stretch.l/hand.l/Sword", "BSword");
        var knight = EnemyScene.Spawn(prefab, new Vector3(0, 0, 40));
        Host.Step();
        float hp = EnemyScene.Health(knight);

        // SwordF is the tag an allied blade carries; only a decrease is asserted, not the amount.
        EnemyScene.Touch("SwordF", knight.transform.position + Vector3.up);
        Host.Step();
        Assert.True(EnemyScene.Health(knight) < hp);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KnightTakesSwordMagicAndClawDamage()
    {
        var player = BuildMain(Vector3.zero);
        // Placed 1.5 units in front of the player so the player's sword box overlaps it when
        // opened.
        var knight = EnemyScene.Spawn(Scenes.Knight(), new Vector3(0, 0, 1.5f));
        var ai = knight.GetComponent<EnemyA4>();
        Host.Run(0.2f);
        float hp = EnemyScene.Health(knight);
        float defence = ai.EnemyDP();
        // The defence must come from the enemyDefensePoint2 table at the knight's own level.
        Assert.Equal(GameManager.enemyDefensePoint2[ai.EnemyLV()], defence);

        EnemyScene.AssertSwordMagicAndClawHits(player, knight, hp, defence);
        // After the hits, the player's first SwordCollider box must be closed, even though Swing
        // opened it.
        Assert.False(player.GetComponentsInChildren<SwordCollider>()[0].GetComponent<BoxCollider>().enabled);
    }

    // ----- EnemyA2: the Anglerox boss -----

    [Fact]
    public void BossEnemyChasesWithinTwentyFiveAndAttacksOnlyWithinSix()
    {
        var player = BuildMain(Vector3.zero);
        // The boss starts 20 units away, inside its 25-unit chase range but outside its 6-unit
        // attack range.
        var boss = EnemyScene.Spawn(EnemyScene.Anglerox(), new Vector3(0, 0, 20));
        var anim = EnemyScene.Anim(boss);
        Host.Run(0.5f);
        // Its first step reads a stale distance of 0 and may swing at once; that swing is cleared.
        foreach (var t in new[] { "Fire", "Combo", "Combo2" }) anim.SetBool(t, false);

        Host.Run(1f);
        Assert.Equal(player.transform.position, EnemyScene.Goal(boss));
        // Between 6.5 and 17.5 units means it has moved at least 2.5 units closer but has not yet
        // reached attack range.
        Assert.InRange(EnemyScene.Flat(boss.transform.position, player.transform.position), 6.5f, 17.5f);
        Assert.False(EnemyScene.Attacking(boss));

        Assert.True(Host.RunUntil(() => EnemyScene.Attacking(boss), 6f));
        // Allows 0.2 units over six for the last frame's movement before the check.
        Assert.InRange(EnemyScene.Flat(boss.transform.position, player.transform.position), 0f, 6.2f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BossEnemyFarFromThePlayerWandersToASpawnPointWithinFifty()
    {
        BuildMain(Vector3.zero);
        // This spawn point is 20 units from the boss and the other is 90, so only this one is
        // within 50.
        var near = Marker("SpawnP", new Vector3(-20, 0, 40));
        Marker("SpawnP", new Vector3(0, 0, 130)); // 90 away: never taken
        var boss = EnemyScene.Spawn(EnemyScene.Anglerox(), new Vector3(0, 0, 40));

        Host.Run(10f);
        Assert.InRange(EnemyScene.Flat(boss.transform.position, near.transform.position), 0f, 2f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BossEnemyTakesSwordMagicAndClawDamage()
    {
        var player = BuildMain(Vector3.zero);
        var boss = EnemyScene.Spawn(EnemyScene.Anglerox(), new Vector3(0, 0, 1.5f));
        var ai = boss.GetComponent<EnemyA2>();
        Host.Run(0.2f);
        float hp = EnemyScene.Health(boss);
        // The boss's health grows with the player's level: at m_level 1 it is the table entry plus
        // 60.
        Assert.Equal(GameManager.enemyHPMax5[ai.EnemyLV()] + GameManager.m_level * 60, hp);
        float defence = ai.EnemyDP();
        Assert.Equal(GameManager.enemyDefensePoint5[ai.EnemyLV()], defence);

        EnemyScene.AssertSwordMagicAndClawHits(player, boss, hp, defence);
    }

    [Fact]
    public void AGoblinOnEnemyA2WithoutASwordRunsAndReportsTheAttackItWasSet()
    {
        BuildMain(Vector3.zero);
        // Named Goblin and given no weapon bones, so EnemyA2 must run without finding a sword.
        var body = Scenes.EnemyBody("Goblin");
        body.AddComponent<EnemyA2>();
        var ai = EnemyScene.Spawn(Host.Prefab(body), new Vector3(0, 0, 10)).GetComponent<EnemyA2>();
        ai.AttackPointSet(12f);

        Host.Run(1f);
        // After a full second of frames, the value set by AttackPointSet must still be reported
        // unchanged.
        Assert.Equal(12f, ai.EnemyAP());
        Assert.Empty(Host.Errors);
    }

    // ----- Boss1: the Gobbler -----

    [Fact]
    public void GobblerChasesFromFifteenAndStopsToAttackWithinSix()
    {
        var player = BuildMain(Vector3.zero);
        // The Gobbler starts 14 units away, just inside the 15-unit distance the test name gives
        // for chasing.
        var boss = EnemyScene.Spawn(EnemyScene.Gobbler(), new Vector3(0, 0, 14));
        var agent = boss.GetComponent<NavMeshAgent>();

        Host.Run(0.5f);
        Assert.Equal(player.transform.position, EnemyScene.Goal(boss));
        Assert.False(EnemyScene.Attacking(boss));

        Assert.True(Host.RunUntil(() => EnemyScene.Attacking(boss), 6f));
        // The first attack must come no closer than 2 units and no farther than 6, with the agent
        // stopped.
        Assert.InRange(EnemyScene.Flat(boss.transform.position, player.transform.position), 2f, 6f);
        Assert.True(agent.isStopped);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GobblerFarFromThePlayerWandersToASpawnPointWithinFifty()
    {
        BuildMain(Vector3.zero);
        // This spawn point is 25 units from the Gobbler and the other is 90, so only this one is
        // within 50.
        var near = Marker("SpawnP", new Vector3(25, 0, 30));
        Marker("SpawnP", new Vector3(0, 0, -60)); // 90 away: never taken
        var boss = EnemyScene.Spawn(EnemyScene.Gobbler(), new Vector3(0, 0, 30));

        Host.Run(10f);
        Assert.InRange(EnemyScene.Flat(boss.transform.position, near.transform.position), 0f, 2f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GobblerTakesSwordAndClawDamage()
    {
        var player = BuildMain(Vector3.zero);
        var boss = EnemyScene.Spawn(EnemyScene.Gobbler(), new Vector3(0, 0, 1.5f));
        // The level is read before the frames run and is used both for the health table and for
        // the defence table below.
        int level = boss.GetComponent<Boss1>().EnemyLV();
        Host.Run(0.2f);
        float hp = EnemyScene.Health(boss);
        // Health grows with the player's level: at m_level 1 it is the table entry plus 20.
        Assert.Equal(GameManager.enemyHPMax1[level] + GameManager.m_level * 20, hp);

        EnemyScene.Swing(player);
        Assert.Equal(hp - GameManager.totalAttackPoint, EnemyScene.Health(boss));
        hp = EnemyScene.Health(boss);

        Host.Run(0.25f);
        EnemyScene.Touch("Claw2", boss.transform.position + Vector3.up);
        Host.Step();
        // Worked example: an attack of 20 against a defence of 3 takes 20 * 0.4 - 3 = 5 from the
        // second claw.
        Assert.Equal(hp - (GameManager.totalAttackPoint * 0.4f - GameManager.enemyDefensePoint1[level]), EnemyScene.Health(boss), 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Boss1UnderAnotherNameDies()
    {
        BuildMain(Vector3.zero);
        var prefab = EnemyScene.Gobbler();
        prefab.name = "Troll";   // no head box of its own
        var boss = EnemyScene.Spawn(prefab, new Vector3(0, 0, 30));
        Host.Step();

        // The assertion is only that the Death bool gets set without errors, even though this
        // prefab's head box sits under a name Boss1 does not use.
        boss.GetComponent<EnemyHealth>().Kill();
        Host.Step();
        Assert.True(EnemyScene.Anim(boss).GetBool("Death"));
        Assert.Empty(Host.Errors);
    }

    // ----- EnemyA1 -----

    [Fact]
    public void EnemyA1ChasesWithinTenAndSwingsItsTrailBladeInReach()
    {
        var player = BuildMain(Vector3.zero);
        var knight = EnemyScene.Spawn(EnemyScene.KnightA1(), new Vector3(0, 0, 8));

        // The knight starts 8 units away, within its 10-unit chase range, and must start walking
        // within 3 seconds.
        Assert.True(Host.RunUntil(() => EnemyScene.Anim(knight).GetBool("Walk"), 3f));
        Assert.Equal(player.transform.position, EnemyScene.Goal(knight));

        Assert.True(Host.RunUntil(() => EnemyScene.Anim(knight).GetBool("Fire"), 8f));
        Assert.InRange(EnemyScene.Flat(knight.transform.position, player.transform.position), 0f, 1.8f);
        // One more step comes before the search so the trail blade cloned on the swing frame is in
        // the scene.
        Host.Step();
        var trail = Object.FindObjectsOfType<TrailColliderE>().Single();
        Assert.Equal("BSword", trail.tag);

        // Its swing and guard end (the clips' events); it walks after the player again.
        knight.GetComponent<EnemyA1>().AttackDelay();
        knight.GetComponent<EnemyA1>().ShieldE();
        // Moving the player 6 units past the knight after the clips end checks that the knight
        // leaves its attack and guard and closes to under 3 units again.
        player.transform.position = knight.transform.position + new Vector3(0, 0, 6);
        Assert.True(Host.RunUntil(() => EnemyScene.Flat(knight.transform.position, player.transform.position) < 3f, 5f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA1FarFromThePlayerWalksToTheNearestDummy()
    {
        BuildMain(Vector3.zero);
        // Two dummies, 8 and 20 units from the knight; it must end within 2 units of the nearer
        // one.
        var dummy = Marker("Dummy", new Vector3(8, 0, 30));
        Marker("Dummy", new Vector3(-20, 0, 30));
        var knight = EnemyScene.Spawn(EnemyScene.KnightA1(), new Vector3(0, 0, 30));

        Host.Run(8f);
        Assert.InRange(EnemyScene.Flat(knight.transform.position, dummy.transform.position), 0f, 2f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA1TakesOneSwordHitUntilItsHitClipEnds()
    {
        var player = BuildMain(Vector3.zero);
        var knight = EnemyScene.Spawn(EnemyScene.KnightA1(), new Vector3(0, 0, 1.5f));
        var ai = knight.GetComponent<EnemyA1>();
        Host.Run(0.2f);
        float hp = EnemyScene.Health(knight);

        // Its sword damage is a fixed 15: the script resets the player's attack to 15 each frame.
        ai.ShieldE(); // its guard is down (the shield clip's end)
        EnemyScene.Swing(player);
        Assert.Equal(hp - 15f, EnemyScene.Health(knight));

        // The box is closed for a step and reopened so the second swing is a fresh contact;
        // unchanged health shows a hit is not taken again before the hit clip ends.
        player.BoxOff();
        Host.Step();
        ai.ShieldE();
        EnemyScene.Swing(player);
        Assert.Equal(hp - 15f, EnemyScene.Health(knight));

        // Only after DamageOff does a third swing land, taking health to 30 below its start.
        ai.DamageOff(); // the hit clip's end
        ai.ShieldE();
        player.BoxOff();
        Host.Step();
        EnemyScene.Swing(player);
        Assert.Equal(hp - 30f, EnemyScene.Health(knight));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheElephantGodOnEnemyA1AttacksWithoutSwordPoints()
    {
        BuildMain(Vector3.zero);
        var prefab = EnemyScene.KnightA1();
        prefab.name = "ElephantGod";   // Start finds no sword or sword points under this name
        var god = EnemyScene.Spawn(prefab, new Vector3(0, 0, 1.5f));
        // Placed 1.5 units from the player, the renamed enemy must still reach an attack within 8
        // seconds.
        Assert.True(Host.RunUntil(() => EnemyScene.Attacking(god), 8f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA1KeepsToAnAllyOnceThePlayerIsGone()
    {
        var player = BuildMain(new Vector3(0, 0, -30));
        // The ally stands 5 units past the knight, and the player is 35 units behind it.
        var ally = Marker("Friend", new Vector3(0, 0, 10));
        var knight = EnemyScene.Spawn(EnemyScene.KnightA1(), new Vector3(0, 0, 5));
        Host.Step();
        // Destroying the player leaves the ally as the only target; after 2 seconds the agent must
        // be heading for the ally's exact position.
        Object.Destroy(player.gameObject);
        Host.Run(2f);
        Assert.Equal(ally.transform.position, EnemyScene.Goal(knight));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnEnemyA1AllyTakesTheNearestEnemyOnceItsTargetIsGone()
    {
        BuildMain(new Vector3(0, 0, -12));
        var prefab = Scenes.EnemyBody("Ally");
        // Tagged Friend, this EnemyA1 hunts objects tagged Enemy instead of the player; its sword
        // is left untagged.
        prefab.tag = "Friend";
        EnemyScene.Weapon(prefab, "root/pelvis/spine_01/spine_02/spine_03/clavicle_r/upperarm_r/lowerarm_r/hand_r/weapon_hand_r/Sword");
        prefab.AddComponent<EnemyA1>();
        var first = Marker("Enemy", new Vector3(0, 0, 2));
        var ally = EnemyScene.Spawn(Host.Prefab(prefab), Vector3.zero);
        Host.Run(0.5f);
        Assert.Equal(first.transform.position, EnemyScene.Goal(ally));

        // Two new enemies, at 5 and 9 units; once the first target is destroyed the ally must pick
        // the one at 5.
        var nearest = Marker("Enemy", new Vector3(0, 0, 5));
        Marker("Enemy", new Vector3(0, 0, 9));
        Object.Destroy(first);
        Host.Run(0.5f);
        Assert.Equal(nearest.transform.position, EnemyScene.Goal(ally));
        Assert.Empty(Host.Errors);
    }

    // ----- EnemyA2A -----

    [Fact]
    public void EnemyA2AChasesAndAttacksOnlyWithinTen()
    {
        var player = BuildMain(Vector3.zero);
        var knight = EnemyScene.Spawn(EnemyScene.KnightA2A(), new Vector3(0, 0, 20));
        var anim = EnemyScene.Anim(knight);
        // EnemyA2A signals attacks with the Fire bool for a swing and the Foward bool for a lunge,
        // spelled as the animator defines it.
        bool attacking() => anim.GetBool("Fire") || anim.GetBool("Foward");

        Host.Run(1f);
        Assert.Equal(player.transform.position, EnemyScene.Goal(knight));
        Assert.False(attacking());

        // A lunge from 4.5 to 10 units, a swing within 5.
        Assert.True(Host.RunUntil(attacking, 8f));
        Assert.InRange(EnemyScene.Flat(knight.transform.position, player.transform.position), 0f, 10f);
        // A swing from 0.5 to 3.5 units brings out its trail blade.
        Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<TrailColliderE>().Length == 1, 8f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA2AKeepsThePlayerAsItsTargetPastTwentySeconds()
    {
        var player = BuildMain(Vector3.zero);
        var knight = EnemyScene.Spawn(EnemyScene.KnightA2A(), new Vector3(0, 0, 20));

        // Runs 21 seconds, then moves the player three times; after each single step the agent's
        // destination must match the new position.
        Host.Run(21f);
        foreach (var x in new[] { 10f, -10f, 12f })
        {
            player.transform.position = new Vector3(x, 0, 0);
            Host.Step();
            Assert.Equal(player.transform.position, EnemyScene.Goal(knight));
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA2AWithNoPlayerInTheSceneWaitsWithoutErrors()
    {
        var player = BuildMain(Vector3.zero);
        Marker("Friend", new Vector3(5, 0, 5));
        EnemyScene.Spawn(EnemyScene.KnightA2A(), new Vector3(0, 0, 10));
        // Untagging the player after spawning leaves no object tagged as the player; only
        // error-free frames are asserted.
        player.gameObject.tag = "Untagged";

        Host.Run(1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AFriendEnemyA2ATurnsToTheNextNearestEnemyOnceItsTargetIsGone()
    {
        BuildMain(Vector3.zero);
        var near = Marker("Enemy", new Vector3(0, 0, 23));
        var far = Marker("Enemy", new Vector3(0, 0, 40));
        var prefab = EnemyScene.KnightA2A();
        prefab.tag = "Friend";
        var ai = EnemyScene.Spawn(prefab, new Vector3(0, 0, 20)).GetComponent<EnemyA2A>();
        // Reads EnemyA2A's private player field by reflection; if that field is renamed, GetField
        // returns null and the GetValue calls below throw.
        var target = typeof(EnemyA2A).GetField("player", BindingFlags.NonPublic | BindingFlags.Instance);

        Host.Step();
        // Assert.Same compares references: the nearer enemy is 3 units away and the farther 20,
        // and the first target must be the nearer one.
        Assert.Same(near, target.GetValue(ai));
        Object.Destroy(near);
        Host.Run(0.1f);
        Assert.Same(far, target.GetValue(ai));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AShieldlessTrollTakesAFriendsBladeInFull()
    {
        BuildMain(Vector3.zero);
        var body = Scenes.EnemyBody("Troll");
        // The Troll's weapon bone also carries a Tiny.Trail component.
        EnemyScene.Weapon(body, "Armature/ROOT/Hips/Spine1/Spine2/Spine3/Scapula.R/Shoulder.R/Arm.R/Hand.R/weapon", "BSword").AddComponent<Tiny.Trail>();
        body.AddComponent<EnemyA2A>();
        var troll = EnemyScene.Spawn(Host.Prefab(body), new Vector3(0, 0, 20));
        Host.Run(0.2f);
        float hp = EnemyScene.Health(troll);

        EnemyScene.Touch("SwordF", troll.transform.position + Vector3.up);
        Host.Step();
        // With no shield, a SwordF touch takes the full attack point and no defence.
        Assert.Equal(hp - GameManager.totalAttackPoint, EnemyScene.Health(troll));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA2AShieldHalvesASwordHitAndMagicHitsInFull()
    {
        var player = BuildMain(Vector3.zero);
        var knight = EnemyScene.Spawn(EnemyScene.KnightA2A(), new Vector3(0, 0, 1.5f));
        var ai = knight.GetComponent<EnemyA2A>();
        Host.Run(0.2f);
        float hp = EnemyScene.Health(knight);

        // SBoxOn raises the guard directly, without the shield clip.
        ai.SBoxOn(); // the shield clip raises the guard
        EnemyScene.Swing(player);
        // The guarded sword hit takes half the attack point (20 gives 10), and the guard is down
        // again afterwards.
        Assert.Equal(hp - GameManager.totalAttackPoint / 2, EnemyScene.Health(knight));
        Assert.False(ai.ShieldOK());
        hp = EnemyScene.Health(knight);

        ai.DamageOff(); // the hit clip's end
        var spell = EnemyScene.Touch("Magic1", knight.transform.position + Vector3.up);
        Host.Step();
        // After the hit clip ends, the spell takes the full attack point, not the magic attack
        // point, and is destroyed.
        Assert.Equal(hp - GameManager.totalAttackPoint, EnemyScene.Health(knight));
        Assert.True(spell == null);
        Assert.Empty(Host.Errors);
    }

    // ----- EnemyA3 -----

    [Fact]
    public void EnemyA3WalksInFromWithinFiveAndAttacksInReach()
    {
        var player = BuildMain(Vector3.zero);
        // Starts 4.5 units away, inside the 5-unit range where it walks in, and must reach Fire
        // within 2.7 units.
        var knight = EnemyScene.Spawn(EnemyScene.KnightA3(), new Vector3(0, 0, 4.5f));

        Assert.True(Host.RunUntil(() => EnemyScene.Anim(knight).GetBool("Fire"), 6f));
        Assert.InRange(EnemyScene.Flat(knight.transform.position, player.transform.position), 0f, 2.7f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA3WithNoTargetKeepsItsWanderPointForThreeSeconds()
    {
        BuildMain(Vector3.zero);
        var knight = EnemyScene.Spawn(EnemyScene.KnightA3(), new Vector3(0, 0, 40));
        // The player is 40 units away, so the knight has no target and picks a wander point, read
        // here at 0.2 seconds.
        Host.Run(0.2f);
        var goal = EnemyScene.Goal(knight);

        // At 2.7 seconds the point is unchanged; RunUntil then allows one more second for it to
        // change, about three seconds after it was set.
        Host.Run(2.5f);
        Assert.Equal(goal, EnemyScene.Goal(knight));
        Assert.True(Host.RunUntil(() => EnemyScene.Goal(knight) != goal, 1f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA3TakesSwordDamage()
    {
        var player = BuildMain(Vector3.zero);
        var knight = EnemyScene.Spawn(EnemyScene.KnightA3(), new Vector3(0, 0, 1.5f));
        Host.Run(0.2f);
        // Value throws if the agent has no path, so this also checks that a wander point was set.
        Assert.Equal(0f, EnemyScene.Goal(knight).Value.y, 3); // its first wander point, on the ground
        float hp = EnemyScene.Health(knight);

        EnemyScene.Swing(player);
        // EnemyA3 takes currentAttackPoint, not the totalAttackPoint the other enemies are checked
        // against.
        Assert.Equal(hp - GameManager.currentAttackPoint, EnemyScene.Health(knight));
        Assert.Empty(Host.Errors);
    }
}

/// <summary>J23 flying angels (EnemyA).</summary>
public class AngelTests : SceneTest
{
    /// <summary>
    /// 300 lies inside the 200-to-400 band that angels are held to, so angels placed at this height
    /// are not pushed up or down.
    /// </summary>
    const float Sky = 300f;

    [Fact]
    public void AngelChasesThePlayerAndAttacksWithinFifteen()
    {
        // Both the player and the angel sit at Sky height, so Flat measures only how far apart
        // they are horizontally.
        var player = BuildMain(new Vector3(0, Sky, 0), Sky);
        var angel = EnemyScene.Spawn(EnemyScene.Angel(), new Vector3(0, Sky, 30));

        Host.Run(2f);
        // After 2 seconds the angel has moved at least half a unit closer but is still outside its
        // 15-unit attack range.
        Assert.InRange(EnemyScene.Flat(angel.transform.position, player.transform.position), 15f, 29.5f);
        Assert.False(EnemyScene.Attacking(angel));

        Assert.True(Host.RunUntil(() => EnemyScene.Attacking(angel), 15f));
        Assert.InRange(EnemyScene.Flat(angel.transform.position, player.transform.position), 0f, 15f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TwoSwordAngelSwitchesItsSecondBladeWithItsOwnEvents()
    {
        BuildMain(Vector3.zero);
        // Spawned 300 units away and high up, so the blades' boxes can be checked without the
        // player nearby.
        var angel = EnemyScene.Spawn(EnemyScene.Angel2(), new Vector3(0, 300, 300));
        Host.Step();
        const string neck = "000/root/Hips/Spine/Spine1/Neck/";
        // transform.Find returns null if these paths differ from Angel2's, and the GetComponent
        // call would then throw.
        var first = angel.transform.Find(neck + "RightShoulder/RightArm/RightForeArm/RightHand/Sword").GetComponent<BoxCollider>();
        var second = angel.transform.Find(neck + "LeftShoulder/LeftArm/LeftForeArm/LeftHand/Sword2").GetComponent<BoxCollider>();
        Assert.False(first.enabled);
        Assert.False(second.enabled);

        var ai = angel.GetComponent<EnemyA>();
        // BoxOn2 must open only the second blade, leaving the first closed.
        ai.BoxOn2();   // the second blade's swing
        Assert.True(second.enabled);
        Assert.False(first.enabled);
        ai.BoxOff2();
        Assert.False(second.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AngelsAreHeldBetweenHeightsTwoHundredAndFourHundred()
    {
        BuildMain(Vector3.zero);
        var low = EnemyScene.Spawn(EnemyScene.Angel(), new Vector3(300, 50, 0));
        var high = EnemyScene.Spawn(EnemyScene.Angel(), new Vector3(-300, 900, 0));

        Host.Run(2f);
        // The angel spawned at 50 is raised to exactly 200 and the one at 900 lowered to exactly
        // 400 within 2 seconds.
        Assert.Equal(200f, low.transform.position.y);
        Assert.Equal(400f, high.transform.position.y);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AngelSidestepsOnlyWhileThePlayerAttacks()
    {
        var player = BuildMain(new Vector3(0, Sky, 0), Sky);
        var angel = EnemyScene.Spawn(EnemyScene.Angel(), new Vector3(0, Sky, 6));
        var ai = angel.GetComponent<EnemyA>();
        var anim = EnemyScene.Anim(angel);
        bool sidestepped() => anim.GetBool("DodgeL") || anim.GetBool("DodgeR");
        // Frames in which the angel's own attack and shield clips end as their events would.
        bool play(float seconds)
        {
            for (float t = 0; t < seconds; t += 1f / 60f)
            {
                Host.Step();
                if (sidestepped()) return true;
                if (ai.FireOK()) angel.SendMessage("AttackDelay");
                if (ai.ShieldOK()) ai.ShieldE();
            }
            return false;
        }

        // A full minute, 3600 steps, without a sidestep while the player is not attacking.
        Assert.False(play(60f));

        // Button8 locks on and Button0 swings, each followed by a step to take the input; AttackOK
        // confirms the player is attacking before waiting up to 150 seconds.
        Input.Press(KeyCode.Joystick1Button8); // lock on to the angel
        Host.Step();
        Input.Press(KeyCode.Joystick1Button0); // swing
        Host.Step();
        Assert.True(player.AttackOK());
        Assert.True(play(150f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AngelFallsToOneSwordHitAndIsRemoved()
    {
        var player = BuildMain(new Vector3(0, Sky, 0), Sky);
        var angel = EnemyScene.Spawn(EnemyScene.Angel(), new Vector3(0, Sky, 1.5f));
        Host.Run(0.2f);
        float hp = EnemyScene.Health(angel);

        EnemyScene.Swing(player);
        Assert.Equal(hp - GameManager.totalAttackPoint, EnemyScene.Health(angel));
        // KillOnce must report that this single hit killed the angel.
        Assert.True(angel.GetComponent<EnemyHealth>().KillOnce());
        Assert.True(EnemyScene.Anim(angel).GetBool("Death"));

        // After 9 more seconds the angel object must be destroyed, which Unity's == reports as
        // null.
        Host.Run(9f);
        Assert.True(angel == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AFlyerThatIsNotAnAngelFallsToASpellInTheAir()
    {
        BuildMain(new Vector3(0, 200, 0), 200);
        // Spawned 60 units above the player, so it is still in the air.
        var flyer = EnemyScene.Spawn(EnemyScene.Flyer(), new Vector3(0, 260, 10));   // EnemyA finds no sword on it
        Host.Step();
        // A 3-unit spell box is placed one unit above the flyer.
        EnemyScene.Touch("Magic1", flyer.transform.position + Vector3.up, 3f);
        Host.Step();
        Assert.True(flyer.GetComponent<EnemyHealth>().KillOnce());
        // The flyer dies while EnemyA is still enabled, that is, before it switched to ground
        // mode; one more step must pass without errors.
        Assert.True(flyer.GetComponent<EnemyA>().enabled);   // still in the air
        Host.Step();
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AngelKeepsToAnAllyOnceThePlayerIsGone()
    {
        var player = BuildMain(new Vector3(0, Sky, -30), Sky);
        var ally = Marker("Friend", new Vector3(0, Sky, 10));
        var angel = EnemyScene.Spawn(EnemyScene.Angel(), new Vector3(0, Sky, 5));
        Host.Step();
        Object.Destroy(player.gameObject);
        Host.Run(4f);
        // Uses the full 3D distance, since the ally is at the angel's own height.
        Assert.InRange(Vector3.Distance(angel.transform.position, ally.transform.position), 0f, 3.5f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AngelFarFromThePlayerFliesToTheNextDummyOnceItsDummyIsGone()
    {
        BuildMain(new Vector3(0, Sky, 0), Sky);
        // The nearer dummy is 4 units ahead of the angel and the other 30.
        var near = Marker("Dummy", new Vector3(0, Sky, 704));
        Marker("Dummy", new Vector3(0, Sky, 730));
        var angel = EnemyScene.Spawn(EnemyScene.Angel(), new Vector3(0, Sky, 700));
        Host.Run(2f);
        Object.Destroy(near);
        Host.Step();
        // Once the nearer dummy is gone, over 3 seconds the angel must move between 2 and 4 units
        // further along z, toward the remaining dummy.
        float z = angel.transform.position.z;
        Host.Run(3f);
        Assert.InRange(angel.transform.position.z - z, 2f, 4f);
        Assert.Empty(Host.Errors);
    }
}

/// <summary>J28: EnemyMaster's air and ground modes, EnemyController's spawn groups.</summary>
public class EnemyModeTests : SceneTest
{
    [Fact]
    public void FlyerFliesUntilItDropsNearTheGroundThenFightsOnFoot()
    {
        var player = BuildMain(new Vector3(0, 200, 0), 200);
        // Spawned 30 units above the player's height of 200.
        var flyer = EnemyScene.Spawn(EnemyScene.Flyer(), new Vector3(0, 230, 10));
        var wings = flyer.transform.Find("root/pelvis/spine_01/WingA").GetComponent<Animator>();

        // After the first step it is in air mode, with EnemyA on, EnemyA2 off, the Air controller
        // and open wings.
        Host.Step();
        Assert.True(flyer.GetComponent<EnemyA>().enabled);
        Assert.False(flyer.GetComponent<EnemyA2>().enabled);
        Assert.Equal("Air", EnemyScene.Anim(flyer).runtimeAnimatorController.name);
        Assert.False(wings.GetBool("Close"));

        Host.Run(0.5f);
        // Within half a second it has come down to about the player's height and switched
        // everything over to ground mode.
        Assert.InRange(flyer.transform.position.y, 199.9f, 206f);
        Assert.False(flyer.GetComponent<EnemyA>().enabled);
        Assert.True(flyer.GetComponent<EnemyA2>().enabled);
        Assert.Equal("Ground", EnemyScene.Anim(flyer).runtimeAnimatorController.name);
        Assert.True(wings.GetBool("Close"));
        Assert.True(Host.RunUntil(() => EnemyScene.Goal(flyer) == player.transform.position, 1f)); // on foot it chases
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FlyerFarFromThePlayerJumpsBesideIt()
    {
        var player = BuildMain(new Vector3(0, 200, 0), 200);
        // Starts 400 units away and 120 above the player.
        var flyer = EnemyScene.Spawn(EnemyScene.Flyer(), new Vector3(0, 320, 400));

        Host.Step();
        // A single step must bring it to 7 to 8.5 units from the player on the ground plane.
        Assert.InRange(EnemyScene.Flat(flyer.transform.position, player.transform.position), 7f, 8.5f);

        // It lands on the ground beside the player, and its ray down from the feet finds it.
        Host.Run(0.25f);
        Assert.Equal(200f, flyer.transform.position.y, 3);
        Assert.True(flyer.GetComponent<EnemyA2>().enabled);
        Assert.Equal("Ground", EnemyScene.Anim(flyer).runtimeAnimatorController.name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OnceThePlayerHasLandedTheLandedSpawnGroupsUnlockWithTheLevel()
    {
        var player = BuildMain(Vector3.zero);
        var manager = Object.FindObjectOfType<GameManager>();
        // A bare controller with only the player and the groups assigned; EnemySpawn6 is never
        // set.
        var controller = new GameObject("EnemyController").AddComponent<EnemyController>();
        controller.player = player.gameObject;
        // The scene holds the landed-only groups switched off until their turn.
        GameObject group(string name)
        {
            var go = new GameObject(name);
            // Only EnemySpawn1 starts active, matching how the scene holds the landed-only groups.
            go.SetActive(name == "EnemySpawn1");
            return go;
        }
        controller.enemySpawn1 = group("EnemySpawn1");
        controller.enemySpawn2 = group("EnemySpawn2");
        controller.enemySpawn3 = group("EnemySpawn3");
        controller.enemySpawn4 = group("EnemySpawn4");
        controller.enemySpawn5 = group("EnemySpawn5");
        controller.enemySpawn7 = group("EnemySpawn7");
        controller.enemySpawn8 = group("EnemySpawn8");
        // Lists the active groups by number in a fixed order; for example, active EnemySpawn2, 3
        // and 8 give "2,3,8".
        string active() => string.Join(",", new[] { controller.enemySpawn1, controller.enemySpawn2, controller.enemySpawn3,
            controller.enemySpawn4, controller.enemySpawn5, controller.enemySpawn7, controller.enemySpawn8 }
            .Where(g => g.activeSelf).Select(g => g.name.Replace("EnemySpawn", "")));

        Host.Step();
        // After the first step EnemySpawn1 is off and 2, 3 and 8 are on.
        Assert.Equal("2,3,8", active());
        manager.AddExp(300); // level 3
        Host.Step();
        Assert.Equal("2,3,5,8", active());
        manager.AddExp(700); // level 5
        Host.Step();
        Assert.Equal("2,3,5,7,8", active());
        manager.AddExp(1100); // level 7
        Host.Step();
        // Checks that the three awards of experience reached level 7 before checking that group 4
        // unlocked.
        Assert.Equal(7, GameManager.m_level);
        Assert.Equal("2,3,4,5,7,8", active());
        Assert.Empty(Host.Errors);
    }
}

/// <summary>J29 tree escape: the radars EnemyRader2 (MagicGod) and EnemyRader5 (SatyrArcher).</summary>
public class TreeEscapeTests : SceneTest
{
    /// <summary>
    /// True if either sidestep bool is set on the enemy's animator.
    /// </summary>
    static bool Dodging(GameObject enemy) =>
        EnemyScene.Anim(enemy).GetBool("DodgeL") || EnemyScene.Anim(enemy).GetBool("DodgeR");

    [Fact]
    public void MagicGodDodgesATreeItsRadarTouches()
    {
        BuildMain(Vector3.zero);
        var god = EnemyScene.Spawn(EnemyScene.MagicGod(), new Vector3(0, 0, 40));
        // Spawned 40 units from the player, with half a second of frames before the tree appears.
        Host.Run(0.5f);
        Assert.False(Dodging(god));

        // The tree sits where it overlaps the radar sphere's edge; the dodge must show after one
        // step.
        EnemyScene.Touch("Tree", god.transform.position + new Vector3(3, 1, 0));
        Host.Step();
        Assert.True(Dodging(god));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyA1DodgesATreeItsRadarTouchesOnceTheGameHasStarted()
    {
        BuildMain(Vector3.zero);
        var prefab = EnemyScene.KnightA1();
        // The EnemyRader script and its radar child are added to the prefab before spawning, so
        // the clone carries both.
        EnemyScene.Radar(prefab).AddComponent<EnemyRader>();
        var knight = EnemyScene.Spawn(prefab, new Vector3(0, 0, 40));
        Host.Run(0.5f);
        Assert.False(Dodging(knight));

        EnemyScene.Touch("Tree", knight.transform.position + new Vector3(3, 1, 0));
        Host.Step();
        Assert.True(Dodging(knight));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SatyrDodgesARuinButNotOtherThings()
    {
        BuildMain(Vector3.zero);
        var satyr = EnemyScene.Spawn(EnemyScene.Satyr(), new Vector3(0, 0, 40));
        Host.Run(0.5f);

        // A tag the satyr's radar ignores: after 0.2 seconds no dodge is set.
        EnemyScene.Touch("Rock", satyr.transform.position + new Vector3(3, 1, 0));
        Host.Run(0.2f);
        Assert.False(Dodging(satyr));

        // Placed on the other side, the Ruin tag must bring a sidestep within one step.
        EnemyScene.Touch("Ruin", satyr.transform.position + new Vector3(-3, 1, 0));
        Host.Step();
        Assert.True(Dodging(satyr));
        Assert.Empty(Host.Errors);
    }
}
