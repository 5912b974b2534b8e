/*
 * Exercises the boss enemy scripts and the boss spawner in a scene set up by BuildMain. Each boss
 * is built from an enemy body plus named child points, weapon colliders, effect templates and
 * audio clips, then registered with Host.Prefab and spawned as clones. Fight drives the frame
 * loop: it clears each move trigger the boss raises on its Animator and, half a second later,
 * sends the boss the named end message, so the AI moves on without real clips. Tests then call the
 * animation-event methods directly and check effect clones by their "(Clone)" names, Animator
 * bools, played sounds and health. Every test ends by requiring Host.Errors to be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EnemyAI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// J25 bosses (BossGuard, BossKnight, BossPriest, MagicGod, SatyrArcher) and J30 BossSpawn in
/// "Main".
/// </summary>
public class BossTests : SceneTest
{
    // ----- scene pieces -----

    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>A weapon bone with its collider, off until the clip's BoxOn.</summary>
    static GameObject Weapon(GameObject boss, string path)
    {
        // Scenes.Child takes a slash-separated path, so the collider sits at the end of the bone
        // chain; tests that need it look it up by its last segment.
        var sword = Scenes.Child(boss, path, typeof(BoxCollider));
        sword.tag = "BSword";
        // As a trigger, its overlaps raise OnTrigger messages rather than OnCollisionEnter in the
        // physics step.
        sword.GetComponent<BoxCollider>().isTrigger = true;
        sword.transform.localPosition = new Vector3(0, 1, 1);
        // SwordRooter.rooter links the bone back to the boss object that owns it.
        sword.AddComponent<SwordRooter>().rooter = boss;
        return sword;
    }

    static GameObject Point(GameObject boss, string path, Vector3 local)
    {
        // The path given here is the one tests later pass to transform.Find to compare a spawned
        // clone's position against this point.
        var point = Scenes.Child(boss, path);
        point.transform.localPosition = local;
        return point;
    }

    static GameObject GuardPrefab()
    {
        // Each effect is a separate Scenes.Effect template; Clone later finds its spawned copy as
        // the template name plus "(Clone)".
        var guard = Scenes.EnemyBody("BossGuard");
        Scenes.Child(guard, "Foot", typeof(AudioSource));
        Point(guard, "firePoint", new Vector3(0, 1, 1));
        Point(guard, "firePoint2", new Vector3(0, 0, 3));
        Weapon(guard, "000/root/Hips/Spine/Spine1/Neck/LeftShoulder/LeftArm/LeftForeArm/LeftHand/Sword");
        var ai = guard.AddComponent<BossGuard>();
        ai.bossBlade = Scenes.Effect("GuardBlade");
        ai.trap = Scenes.Effect("Trap");
        ai.bladeEffect = Scenes.Effect("Block");
        ai.swordSwingSound = Clip("swing");
        ai.blockSound = Clip("block");
        ai.effectSound = Clip("dash");
        ai.footSound = Clip("foot");
        // Tests spawn from the object Host.Prefab returns, so every boss in them is named with a
        // "(Clone)" suffix.
        return Host.Prefab(guard);
    }

    static GameObject KnightPrefab()
    {
        var knight = Scenes.EnemyBody("BossKnight");
        Scenes.Child(knight, "Foot", typeof(AudioSource));
        Point(knight, "firePoint", new Vector3(0, 1, 1));
        Weapon(knight, "Armature/pelvis/hip/spine/spine1/CHEST/chestR/shoulderr/armupperr/armlowerr/wristr/handr.002/bastard sword.002");
        var ai = knight.AddComponent<BossKnight>();
        ai.dodgeBody = Scenes.Child(knight, "DodgeBody");
        ai.bossBlade = Scenes.Effect("KnightBlade");
        ai.bladeEffect = Scenes.Effect("Block");
        ai.swordSwingSound = Clip("swing");
        ai.blockSound = Clip("block");
        ai.effectSound = Clip("dash");
        ai.footSound = Clip("foot");
        return Host.Prefab(knight);
    }

    static GameObject PriestPrefab()
    {
        var priest = Scenes.EnemyBody("BossPriest");
        Scenes.Child(priest, "Foot", typeof(AudioSource));
        Point(priest, "firePoint", new Vector3(0, 1, 1));
        // This fire point hangs under the right-hand bone, and PriestCastsItsFourSpells finds it
        // by this same full path.
        Point(priest, "000/root/Hips/Spine/Spine1/Neck/RightShoulder/RightArm/RightForeArm/RightHand/firePoint2", new Vector3(0.5f, 1.5f, 0.5f));
        Point(priest, "firePoint3", new Vector3(0, 0, 1));
        Point(priest, "firePoint4", new Vector3(0, 0, 2));
        var ai = priest.AddComponent<BossPriest>();
        // MagicShield is a plain child; PriestShieldHalvesTheSwordAndStopsTheKick checks its
        // activeSelf around ShieldOn and ShieldOff.
        ai.shieldA = Scenes.Child(priest, "MagicShield");
        ai.magicShot = Scenes.Effect("MagicShot");
        ai.magicMissile = Scenes.Effect("MagicMissile");
        ai.magicBomb = Scenes.Effect("MagicBomb");
        ai.magicFire = Scenes.Effect("MagicFire");
        ai.bladeEffect = Scenes.Effect("Block");
        ai.blockSound = Clip("block");
        ai.effectSound = Clip("dash");
        return Host.Prefab(priest);
    }

    static GameObject MagicGodPrefab()
    {
        var god = Scenes.EnemyBody("MagicGod");
        Point(god, "FirePoint1", new Vector3(0, 2, 1));
        Point(god, "FirePoint2", new Vector3(0, 3, 0));
        Point(god, "FirePoint3", new Vector3(0, 0, 3));
        var ai = god.AddComponent<MagicGod>();
        ai.spell1 = Scenes.Effect("Spell1");
        ai.spell2 = Scenes.Effect("Spell2");
        ai.spell3 = Scenes.Effect("Spell3");
        ai.bladeEffect = Scenes.Effect("Block");
        ai.blockSound = Clip("block");
        return Host.Prefab(god);
    }

    static GameObject SatyrPrefab()
    {
        var satyr = Scenes.EnemyBody("SatyrArcher");
        Point(satyr, "FirePoint", new Vector3(0, 1.5f, 1));
        // The path ends in a slash so that Sword and Arrow, appended to it, both sit under the
        // same hand bone.
        const string hand = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand/";
        Weapon(satyr, hand + "Sword");
        var ai = satyr.AddComponent<SatyrArcher>();
        // The arrow is a child object that AOn and AOff switch on and off, as
        // SatyrShootsArrowsFromRangeAndTakesSwordHits checks.
        ai.arrowObject = Scenes.Child(satyr, hand + "Arrow");
        ai.shootingArrow = Scenes.Effect("ShootingArrow");
        ai.arrowSound = Clip("arrow");
        return Host.Prefab(satyr);
    }

    /// <summary>
    /// Plays frames until the condition holds, ending the boss's move clips as they would: 0.5 s
    /// after a clip's trigger is set, its closing animation event is sent to the boss.
    /// </summary>
    static bool Fight(GameObject boss, Func<bool> until, params (string trigger, string end)[] clips)
    {
        var anim = boss.GetComponent<Animator>();
        // Pending end messages, each with the game time at which it becomes due.
        var due = new List<(float time, string end)>();
        return Host.RunUntil(() =>
        {
            // Only triggers named in clips are cleared here; any other bool the boss sets, such as
            // Fire, stays set for Trigger to read once Fight stops. Example: Dodge set at t = 1.2
            // is cleared and Dodge1 is queued for 1.7, then sent on the first frame at or after
            // 1.7.
            foreach (var (trigger, end) in clips)
                if (anim.GetBool(trigger))
                {
                    // Clearing the bool before queuing keeps a trigger from being queued again on
                    // the next frame; only a fresh SetBool by the boss queues another end.
                    anim.SetBool(trigger, false);
                    due.Add((Time.time + 0.5f, end));
                }
            // The ToList snapshot is needed because due is changed inside the loop, and a List
            // changed during enumeration throws.
            foreach (var d in due.Where(d => d.time <= Time.time).ToList())
            {
                due.Remove(d);
                boss.SendMessage(d.end);
            }
            // The condition is checked after this frame's messages, so an end message sent now can
            // already satisfy it; the 10 s limit bounds the run, and tests assert the returned
            // bool.
            return until();
        }, 10f);
    }

    static GameObject Spawn(GameObject prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.identity);

    static float Health(GameObject boss) => boss.GetComponent<EnemyHealth>().HealthReturn();

    /// <summary>
    /// Searches every Transform for the first object named name + "(Clone)"; null when there is
    /// none, which tests use to show an effect has been destroyed.
    /// </summary>
    static GameObject Clone(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name + "(Clone)");

    /// <summary>
    /// True if any of the named bools is set on the boss's Animator.
    /// </summary>
    static bool Trigger(GameObject boss, params string[] names) => names.Any(boss.GetComponent<Animator>().GetBool);

    /// <summary>The player steps up to the boss, facing it, its sword and foot inside the boss.</summary>
    static void StepUpTo(PlayerAction player, GameObject boss)
    {
        // A boss at (0, 0, 4) puts the player at (0, 0, 3); identity rotation faces +z, toward the
        // boss one unit ahead.
        player.transform.position = boss.transform.position - new Vector3(0, 0, 1);
        player.transform.rotation = Quaternion.identity;
    }

    /// <summary>A swing: the clip's BoxOn opens the sword's collider for one frame.</summary>
    static void Strike(PlayerAction player, GameObject boss)
    {
        StepUpTo(player, boss);
        // One Host.Step between BoxOn and AttackDelay gives the physics step a single frame in
        // which the open sword overlaps the boss.
        player.BoxOn();
        Host.Step();
        player.AttackDelay();
    }

    /// <summary>A kick: the player's foot, a trigger tagged Kick, for one frame.</summary>
    static void Kick(PlayerAction player, GameObject boss)
    {
        // A fresh foot is added for each kick; at local (0, 0.5, 1) from a player one unit behind
        // the boss along z, it lands at the boss's z, half a unit up.
        var foot = Scenes.Child(player.gameObject, "Foot", typeof(SphereCollider));
        foot.tag = "Kick";
        foot.GetComponent<SphereCollider>().isTrigger = true;
        foot.transform.localPosition = new Vector3(0, 0.5f, 1);
        StepUpTo(player, boss);
        Host.Step();
        // Destroyed after the one step, so each Kick gives one contact and leaves nothing behind
        // for later strikes.
        Object.Destroy(foot);
    }

    // ----- J25 bosses -----

    [Fact]
    public void GuardAttacksInReachAndItsClipSpawnsBladeAndTrap()
    {
        BuildMain();
        // Seeding UnityEngine.Random fixes the AI's random choices for this test.
        Random.InitState(1);
        var guard = Spawn(GuardPrefab(), new Vector3(0, 0, 4));
        var ai = guard.GetComponent<BossGuard>();

        // The dodge clips are ended by their Dodge1 to Dodge4 messages; the attack triggers are
        // not listed, so Fight stops with Fire, Combo or Combo2 still set.
        Assert.True(Fight(guard, ai.FireOK, ("Dodge", "Dodge1"), ("DodgeL", "Dodge2"), ("DodgeR", "Dodge3"), ("Foward", "Dodge4")));
        Assert.True(Trigger(guard, "Fire", "Combo", "Combo2"));

        // Single throws unless exactly one BoxCollider among the guard's children is named Sword.
        var sword = guard.GetComponentsInChildren<BoxCollider>().Single(c => c.name == "Sword");
        // The clip's events are called in sequence: the sword collider must be on after BoxOn and
        // off once BoxOff and the following events have run.
        ai.SwordP();
        ai.BoxOn();
        Assert.True(sword.enabled);
        ai.Blade();
        ai.Trap();
        ai.BoxOff();
        ai.AttackDelay();
        ai.ShieldE(); // the Shield clip's end: this guard has no shield collider
        Assert.False(sword.enabled);
        Assert.False(ai.FireOK());
        Assert.Contains(AudioSource.Played, c => c?.name == "swing");
        var blade = Clone("GuardBlade");
        // The blade clone appears exactly at firePoint; the trap only within two units ahead of or
        // behind firePoint2 along the guard's forward axis.
        Assert.Equal(guard.transform.Find("firePoint").position, blade.transform.position);
        var trap = Clone("Trap");
        float ahead = Vector3.Dot(trap.transform.position - guard.transform.Find("firePoint2").position, guard.transform.forward);
        Assert.InRange(ahead, -2.01f, 2.01f);

        // By 0.75 s later both clones are destroyed.
        Host.Run(0.75f);
        Assert.Null(Clone("GuardBlade"));
        Assert.Null(Clone("Trap"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GuardSideStepsLastTwoSecondsEach()
    {
        BuildMain();
        var guard = Spawn(GuardPrefab(), new Vector3(0, 0, 4));
        var anim = guard.GetComponent<Animator>();
        // Attacks are listed too, so Fight keeps ending every move the guard makes while waiting
        // for a side-step to finish.
        var clips = new[] { ("Fire", "AttackDelay"), ("Combo", "AttackDelay"), ("Combo2", "AttackDelay"), ("Dodge", "Dodge1"), ("DodgeL", "Dodge2"), ("DodgeR", "Dodge3"), ("Foward", "Dodge4") };
        float start = 0;
        bool was = false;
        // Right and Left are not in clips, so the guard clears them itself. Records the time
        // either bool first turns on and returns true on the frame both are off; Right set at 3.0
        // s and cleared at 5.0 s gives 2.0, inside 1.95 to 2.05.
        bool SideStepEnds()
        {
            bool side = anim.GetBool("Right") || anim.GetBool("Left");
            if (side && !was) start = Time.time;
            bool ended = was && !side;
            was = side;
            return ended;
        }

        // Six side-steps in a row, each timed from its own start.
        for (int i = 0; i < 6; i++) // some start right after the last one ended
        {
            Assert.True(Fight(guard, SideStepEnds, clips));
            Assert.InRange(Time.time - start, 1.95f, 2.05f);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GuardPlacedInTheSceneDiesQuietly()
    {
        BuildMain();
        var guard = Spawn(GuardPrefab(), new Vector3(0, 0, 4));
        // Renamed without the "(Clone)" suffix; the guard must still reach Death after Kill with
        // no errors.
        guard.name = "BossGuard"; // as placed by hand, not a clone
        Host.Step();

        guard.GetComponent<EnemyHealth>().Kill();
        Host.Run(0.5f);
        Assert.True(guard.GetComponent<Animator>().GetBool("Death"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KnightTakesSwordHitsLessItsDefenceAndKicksInFull()
    {
        var player = BuildMain();
        Random.InitState(2);
        var knight = Spawn(KnightPrefab(), new Vector3(0, 0, 4));
        var ai = knight.GetComponent<BossKnight>();

        // Only the Shield clip is ended here; the knight's dodges are not in the list.
        Assert.True(Fight(knight, ai.FireOK, ("Shield", "ShieldE")));
        Assert.True(Trigger(knight, "Fire", "Combo", "Combo2"));
        ai.SwordP();
        Assert.Contains(AudioSource.Played, c => c?.name == "swing");
        Assert.Equal(knight.transform.Find("firePoint").position, Clone("KnightBlade").transform.position);

        // Health starts at 350; the sword takes 20 and the kick then 30, giving 330 and then 300.
        Assert.Equal(350f, Health(knight)); // the BossKnight table at level 1
        Strike(player, knight);
        Assert.Equal(330f, Health(knight)); // 30 attack - 10 defence
        Assert.True(knight.GetComponent<Animator>().GetBool("Damage"));

        // 0.6 s pass between the sword hit and the kick.
        Host.Run(0.6f);
        Kick(player, knight);
        Assert.Equal(300f, Health(knight)); // the kick ignores the defence
        // By then the KnightBlade clone from SwordP is destroyed.
        Assert.Null(Clone("KnightBlade"));
        Assert.Empty(Host.Errors);
    }

    /// <summary>With no Friend the knight searches until it picks the player, then holds it 20 s.</summary>
    [Fact]
    public void KnightHoldsEachPickForTwentySeconds()
    {
        var player = BuildMain().transform;
        var knight = Spawn(KnightPrefab(), Vector3.zero);
        var agent = knight.GetComponent<UnityEngine.AI.NavMeshAgent>();
        var holds = new List<float>();
        // at holds where the player was put on the previous frame, which the knight's destination
        // is compared against.
        Vector3 at = player.position = new Vector3(0, 0, 10);
        float since = 0;
        bool was = false;

        // The player keeps 10 units ahead, out of the knight's reach; the knight heads for it while held.
        Host.RunUntil(() =>
        {
            // Held means the agent's destination is within 1e-3 of that position; a hold is timed
            // from the frame it starts to the frame it ends, and the 50 s limit leaves room for
            // two 20 s holds plus searching.
            bool held = Vector3.Distance(agent.destination, at) < 1e-3f;
            if (held && !was) since = Time.time;
            if (!held && was) holds.Add(Time.time - since);
            was = held;
            // The player is moved after the check, ten units ahead of the knight along z, so the
            // next frame tests whether the knight is heading there.
            at = player.position = knight.transform.position + new Vector3(0, 0, 10);
            return holds.Count == 2;
        }, 50f);
        Assert.Equal(2, holds.Count);
        Assert.All(holds, h => Assert.InRange(h, 19.95f, 20.05f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PriestCastsItsFourSpells()
    {
        BuildMain();
        Random.InitState(3);
        var priest = Spawn(PriestPrefab(), new Vector3(0, 0, 4));
        var ai = priest.GetComponent<BossPriest>();

        // The Shield clip ends with ShieldOff for the priest, where the other bosses use ShieldE.
        Assert.True(Fight(priest, ai.FireOK, ("Shield", "ShieldOff"), ("Dodge", "Dodge1"), ("DodgeL", "Dodge2"), ("DodgeR", "Dodge3"), ("Foward", "Dodge4")));
        Assert.True(Trigger(priest, "Fire", "Combo", "Combo2"));
        ai.Effect1();
        ai.Effect2();
        ai.Effect3();
        ai.Effect4();
        ai.AttackDelay();
        Assert.Equal(priest.transform.Find("firePoint").position, Clone("MagicShot").transform.position);
        var hand = priest.transform.Find("000/root/Hips/Spine/Spine1/Neck/RightShoulder/RightArm/RightForeArm/RightHand/firePoint2");
        Assert.Equal(hand.position, Clone("MagicMissile").transform.position);
        float bomb = Vector3.Distance(priest.transform.Find("firePoint3").position, Clone("MagicBomb").transform.position);
        // The bomb lands between one and four units from firePoint3; the fire appears exactly one
        // unit ahead of firePoint4 along the priest's forward axis.
        Assert.InRange(bomb, 0.99f, 4.01f);
        Assert.Equal(priest.transform.Find("firePoint4").position + priest.transform.forward, Clone("MagicFire").transform.position);

        Host.Run(1f);
        Assert.Null(Clone("MagicShot"));
        Assert.Null(Clone("MagicMissile"));
        Assert.NotNull(Clone("MagicBomb")); // the bomb has no timer of its own
        Assert.NotNull(Clone("MagicFire")); // 4 s
        // With the earlier 1 s this is 4.1 s in all, past the fire's 4 s.
        Host.Run(3.1f);
        Assert.Null(Clone("MagicFire"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PriestShieldHalvesTheSwordAndStopsTheKick()
    {
        var player = BuildMain();
        Random.InitState(4);
        var priest = Spawn(PriestPrefab(), new Vector3(0, 0, 4));
        var ai = priest.GetComponent<BossPriest>();
        // One frame runs before the shield event is called.
        Host.Step();

        ai.ShieldOn(); // the Shield clip's event
        Assert.True(priest.transform.Find("MagicShield").gameObject.activeSelf);
        float before = Health(priest);
        // With the shield up, the kick changes nothing.
        Kick(player, priest);
        Assert.Equal(before, Health(priest));
        Strike(player, priest);
        Assert.Equal(before - 15f, Health(priest)); // (30 attack - 0 defence) / 2
        Assert.True(priest.GetComponent<Animator>().GetBool("SDamage"));
        Assert.Contains(AudioSource.Played, c => c?.name == "block");
        Assert.NotNull(Clone("Block"));
        ai.ShieldOff();
        Assert.False(priest.transform.Find("MagicShield").gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MagicGodCastsItsThreeSpells()
    {
        var player = BuildMain().transform;
        Random.InitState(5);
        var god = Spawn(MagicGodPrefab(), new Vector3(0, 0, 2));
        var ai = god.GetComponent<MagicGod>();

        // The god acts only 1 to 3 units from its target, so the player steps back when it closes in.
        Assert.True(Fight(god, () =>
        {
            // When the player comes within 1.2 units, it is set back to 2 units from the god along
            // the same line, so the god is not left without a target in its range.
            if (Vector3.Distance(player.position, god.transform.position) < 1.2f)
                player.position = god.transform.position + (player.position - god.transform.position).normalized * 2;
            return ai.FireOK();
        }, ("Shield", "ShieldE")));
        Assert.True(Trigger(god, "Fire", "Fire2", "Fire3"));
        ai.Spell1();
        ai.Spell2();
        ai.Spell3();
        ai.AttackDelay();
        // FireOK is false once AttackDelay has run.
        Assert.False(ai.FireOK());
        for (int i = 1; i <= 3; i++)
            Assert.Equal(god.transform.Find("FirePoint" + i).position, Clone("Spell" + i).transform.position);

        // 2.6 s removes the first two spells; Spell3 lasts 6.5 s, and the 4 s more brings the
        // total to 6.6 s.
        Host.Run(2.6f);
        Assert.Null(Clone("Spell1"));
        Assert.Null(Clone("Spell2"));
        Assert.NotNull(Clone("Spell3")); // 6.5 s
        Host.Run(4f);
        Assert.Null(Clone("Spell3"));

        float before = Health(god);
        Strike(player.GetComponent<PlayerAction>(), god);
        // The god loses the full totalAttackPoint per sword hit, with no defence subtracted.
        Assert.Equal(before - GameManager.totalAttackPoint, Health(god));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ElephantGodCastsWithinOneWhereTheOtherGodsStandStill()
    {
        BuildMain();
        Random.InitState(5);
        var prefab = MagicGodPrefab();
        // Renamed before spawning, so the clone is named ElephantGod(Clone).
        prefab.name = "ElephantGod";
        var god = Spawn(prefab, new Vector3(0, 0, 0.8f));

        // No clips are passed, so Fight ends none of the god's moves and only waits for FireOK.
        Assert.True(Fight(god, god.GetComponent<MagicGod>().FireOK));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SatyrShootsArrowsFromRangeAndTakesSwordHits()
    {
        var player = BuildMain();
        Random.InitState(6);
        var satyr = Spawn(SatyrPrefab(), new Vector3(0, 0, 10));
        var ai = satyr.GetComponent<SatyrArcher>();

        // Each satyr dodge is ended by the same CharaOn message.
        Assert.True(Fight(satyr, ai.FireOK, ("Dodge", "CharaOn"), ("DodgeL", "CharaOn"), ("DodgeR", "CharaOn")));
        Assert.True(Trigger(satyr, "Fire"));
        ai.AOn();
        Assert.True(ai.arrowObject.activeSelf);
        ai.Shot();
        ai.AOff();
        ai.AttackDelay();
        Assert.False(ai.arrowObject.activeSelf);
        Assert.Contains(AudioSource.Played, c => c?.name == "arrow");
        var arrow = Clone("ShootingArrow");
        Assert.Equal(satyr.transform.Find("FirePoint").position, arrow.transform.position);
        // A dot product above 0.99 means the satyr faces the player to within about 8 degrees.
        Assert.True(Vector3.Dot(satyr.transform.forward, (player.transform.position - satyr.transform.position).normalized) > 0.99f);
        Host.Run(2.6f);
        Assert.Null(Clone("ShootingArrow"));

        float before = Health(satyr);
        Strike(player, satyr);
        Assert.Equal(before - 15f, Health(satyr)); // the satyr's fixed 15 per sword hit
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PriestAndAFriendSatyrFightOnWhenThePlayerIsGone()
    {
        // With the player untagged, no object is tagged Player; the test only requires that a
        // second of fighting logs no error.
        BuildMain().tag = "Untagged"; // no Player-tagged object
        Spawn(PriestPrefab(), new Vector3(0, 0, 4)); // goes for the Friend
        Spawn(SatyrPrefab(), new Vector3(0, 0, 8)).tag = "Friend"; // goes for the priest

        Host.Run(1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SatyrAndGodRoamToTheNearestPointOnEverySearch()
    {
        BuildMain();
        var satyr = Spawn(SatyrPrefab(), new Vector3(0, 0, 40));
        var god = Spawn(MagicGodPrefab(), new Vector3(40, 0, 0));
        Host.Step();
        // Far from the player, each reaches a first point half a unit away and drops it; the
        // next one is farther.
        var spawn = Marker("SpawnP", satyr.transform.position + new Vector3(0, 0, 0.5f));
        var dummy = Marker("Dummy", god.transform.position + new Vector3(0.5f, 0, 0));
        Host.Run(1f);
        Object.Destroy(spawn);
        Object.Destroy(dummy);
        spawn = Marker("SpawnP", satyr.transform.position + new Vector3(0, 0, 5));
        dummy = Marker("Dummy", god.transform.position + new Vector3(5, 0, 0));

        // Each boss must take the new marker as its goal within 2 s.
        Assert.True(Host.RunUntil(() => EnemyScene.Goal(satyr) == spawn.transform.position, 2f));
        Assert.True(Host.RunUntil(() => EnemyScene.Goal(god) == dummy.transform.position, 2f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GodHoldsThePlayerItPicksAfterSearchingWithoutOne()
    {
        var player = BuildMain();
        // Untagged for the first 2 s, so every search in that time finds no player.
        player.tag = "Untagged";
        var god = Spawn(MagicGodPrefab(), new Vector3(0, 0, 5)).GetComponent<MagicGod>();
        Host.Run(2f); // a search every frame finds no one
        player.tag = "Player";
        Host.Run(18f, 0.1f);

        // The god holds the player until 20 s after the search that picked it.
        var target = typeof(MagicGod).GetField("enemyTarget", BindingFlags.NonPublic | BindingFlags.Instance);
        // The pick comes after the player is tagged at about 2 s, so a 20 s hold lasts until at
        // least about 22 s; the check ends near 21.5 s, so the target must not drop to null within
        // it.
        Assert.False(Host.RunUntil(() => target.GetValue(god) == null, 1.5f));
        Assert.Empty(Host.Errors);
    }

    // ----- J30 BossSpawn -----

    [Fact]
    public void BossSpawnPutsThreeDifferentBossesOnTheirPointsAndTheElephantOnTheCastle()
    {
        BuildMain(new Vector3(100, 0, 100));
        // Tagged SpawnP, a tag the roaming test also uses for a satyr's search marker.
        Make("SpawnPoint").tag = "SpawnP";
        var spawn = Add<BossSpawn>("BossSpawn");
        // Three boss prefabs, each expected exactly once among the clones.
        spawn.boss = new[] { GuardPrefab(), KnightPrefab(), PriestPrefab() };
        spawn.bossElephant = Scenes.Effect("ElephantGod");
        spawn.bossAPoint = Make("BossAPoint");
        spawn.bossAPoint.transform.position = new Vector3(-30, 0, 0);
        spawn.bossBPoint = Make("BossBPoint");
        spawn.bossBPoint.transform.position = new Vector3(0, 0, 30);
        spawn.bossCPoint = Make("BossCPoint");
        spawn.bossCPoint.transform.position = new Vector3(30, 0, 0);
        spawn.bossCastlePoint = Make("CastlePoint");
        spawn.bossCastlePoint.transform.position = new Vector3(0, 20, -60);
        spawn.bossCastlePoint.transform.rotation = Quaternion.Euler(0, 180, 0);
        Host.Step();

        // The spawner's children: the three bosses in the order of points A, B and C, then the
        // elephant.
        var bosses = spawn.transform.Cast<Transform>().ToList();
        Assert.Equal(4, bosses.Count);
        var names = bosses.Take(3).Select(b => b.name).ToList();
        // Sorting the names lets the bosses come in any order, as long as each appears once.
        Assert.Equal(new[] { "BossGuard(Clone)", "BossKnight(Clone)", "BossPriest(Clone)" }, names.OrderBy(n => n));
        var points = new[] { spawn.bossAPoint, spawn.bossBPoint, spawn.bossCPoint };
        for (int i = 0; i < 3; i++)
        {
            Vector3 at = bosses[i].position, point = points[i].transform.position;
            // Only x and z are compared against each point, within half a unit, since the bosses
            // have already had a frame to move.
            Assert.True(Vector3.Distance(new Vector3(point.x, at.y, point.z), at) < 0.5f); // where the first frame left it
        }
        var elephant = bosses[3];
        Assert.Equal("ElephantGod(Clone)", elephant.name);
        // The elephant's x and z are the castle point's; the exact position and its 180 degree
        // yaw, checked to three decimal places, are what the spawner produces.
        Assert.Equal(new Vector3(0, 185.0816f, -60), elephant.position);
        Assert.Equal(180f, elephant.eulerAngles.y, 3);

        // A further second in which the spawned bosses run their own scripts without errors.
        Host.Run(1f); // the bosses come alive as their clones
        Assert.Empty(Host.Errors);
    }
}
