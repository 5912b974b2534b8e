/*
 * Plays the "Main" scene built by SceneTest.BuildMain and checks the player's movement, lock-on,
 * combat buttons, stamina, damage, music and animator sets, voice toggle and camera glide. It also
 * checks the GameManager area and pickup handlers that the player's triggers reach. Input is fed
 * through Input.SetAxis, Press, Hold and Release, and time through Host.Step and Host.Run. Results
 * are read from transforms, Animator parameters, GameManager statics and the recorded
 * AudioSource.Played list. Facts often call an animation event such as BoxOn, Shoot2 or HealPotion
 * by hand in place of its clip and check the effect at once. Positions are checked against ranges,
 * since frame-based motion lands near, not exactly on, speed times time.
 */
using UnityEngine;
using TMPro;
using Xunit;

/// <summary>
/// The player (PlayerController, PlayerAction, SimplePlayerHealth) in "Main": J14-J19, and the
/// GameManager jobs reached through the player's trigger handlers (J9, J10, J12, J13).
/// </summary>
public class PlayerTests : SceneTest
{
    // ----- scene pieces -----

    static float Health(PlayerAction player) => player.GetComponent<SimplePlayerHealth>().PHealth();

    /// <summary>A trigger box with the given tag, as the scene's areas and pickups are.</summary>
    static GameObject Zone(string tag, Vector3 at, float size = 2f) => EnemyScene.Touch(tag, at, size);

    /// <summary>Button 8 locks the camera on; the player reads the new state on the next frame.</summary>
    static void LockOn()
    {
        // Both frames must pass before a fact reads InLockOn or animator state, and calling LockOn
        // again releases the lock, as the music fact shows.
        Input.Press(KeyCode.Joystick1Button8);
        Host.Step();
        Host.Step();
    }

    static void Press(KeyCode key)
    {
        Input.Press(key);
        Host.Step();
    }

    /// <summary>A knight 1.5 in front of the player, facing it, its sword hitbox off until a swing.</summary>
    static EnemyA4 Knight()
    {
        // Seeding the random state makes the knight's move choices repeat from run to run.
        Random.InitState(1);
        // Turning it 180° about y makes it face back toward the player at the origin.
        var knight = Object.Instantiate(Scenes.Knight(), new Vector3(0, 0, 1.5f), Quaternion.Euler(0, 180, 0));
        // One frame lets the knight start before any swing.
        Host.Step();
        return knight.GetComponent<EnemyA4>();
    }

    /// <summary>The swing's animation events: the hitbox on for a frame, then off.</summary>
    static void Swing(EnemyA4 knight)
    {
        // A frame passes between BoxOn and BoxOff, so the trigger contact can be reported while
        // the hitbox is on.
        knight.BoxOn();
        Host.Step();
        knight.BoxOff();
        Host.Step();
    }

    // ----- J14 movement -----

    [Fact]
    public void AxesMoveThePlayerRelativeToTheCameraAtNinePerSecondInTheField()
    {
        var player = BuildMain();
        // The camera looks along +x and down; its pitch must not slow the step.
        player.mainCamera2.transform.rotation = Quaternion.Euler(30, 90, 0);
        // Vertical 1 walks along the camera's forward laid flat on the ground, which is +x here,
        // at 9 per second in the field.
        Input.SetAxis("Vertical", 1);
        Host.Run(1f);
        // After one second x must be near 9 and z near 0, so the camera's 30° pitch did not
        // shorten the step.
        Assert.InRange(player.transform.position.x, 8.8f, 9.2f);
        Assert.InRange(player.transform.position.z, -0.1f, 0.1f);
        Assert.True(player.transform.forward.x > 0.95f); // turned to face the way it walks
        Vector3 from = player.transform.position;
        // With both axes at 1 the speed stays 9 per second, so the combined input is limited
        // rather than added.
        Input.SetAxis("Horizontal", 1); // diagonally no faster
        Host.Run(1f);
        Assert.InRange(Vector3.Distance(from, player.transform.position), 8.8f, 9.2f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UnderLockOnThePlayerClosesOnTheTargetAndStopsWithinOne()
    {
        var player = BuildMain();
        // The marker tagged Enemy, six ahead, becomes the lock-on target.
        var enemy = Marker("Enemy", new Vector3(0, 0, 6));
        LockOn();
        Input.SetAxis("Vertical", 1);
        // 0.2 s at 10 per second moves 2 along z, which is faster than the 9 of free walking.
        Host.Run(0.2f);
        Assert.InRange(player.transform.position.z, 1.8f, 2.2f); // 10 per second
        // Another second would carry the player past the target, so it must stop 0.8 to 1.0 away
        // from it.
        Host.Run(1f);
        Assert.InRange(Vector3.Distance(player.transform.position, enemy.transform.position), 0.8f, 1.0f);
        Vector3 from = player.transform.position;
        Input.SetAxis("Vertical", -1); // backing away, diagonally, is allowed and no faster
        Input.SetAxis("Horizontal", 1);
        // 0.2 s at 10 per second gives a distance near 2, even on the diagonal.
        Host.Run(0.2f);
        Assert.InRange(Vector3.Distance(from, player.transform.position), 1.8f, 2.2f);
        Assert.Empty(Host.Errors);
    }

    // ----- J15 lock-on and combat input -----

    [Fact]
    public void LockedOnTheButtonsAttackCastMagicAndRaiseTheShield()
    {
        var player = BuildMain();
        var anim = player.GetComponent<Animator>();
        // The sword's BoxCollider is the hitbox that the swing events turn on and off.
        var sword = player.GetComponentInChildren<SwordCollider>().GetComponent<BoxCollider>();
        Marker("Enemy", new Vector3(0, 0, 5));
        Press(KeyCode.Joystick1Button0);
        Assert.False(anim.GetBool("Attack")); // not locked on: combat buttons do nothing

        LockOn();
        Assert.True(player.InLockOn());
        Press(KeyCode.Joystick1Button0);
        Assert.True(anim.GetBool("Attack"));
        Assert.True(player.AttackIn());
        // The attack button alone leaves the hitbox off; BoxOn enables it, and AttackDelay both
        // disables it and ends the attack.
        Assert.False(sword.enabled);
        player.BoxOn(); // the swing's events
        Assert.True(sword.enabled);
        player.AttackDelay();
        Assert.False(sword.enabled);
        Assert.False(player.AttackIn());

        // Button 5 sets Magic, and Shoot2 then spawns the projectile at the MagicP child's
        // position.
        Press(KeyCode.Joystick1Button5);
        Assert.True(anim.GetBool("Magic"));
        player.Shoot2(); // the cast's event
        var magic = GameObject.Find("Magic(Clone)");
        Assert.Equal(player.transform.Find("MagicP").position, magic.transform.position);
        // After 3.1 s the projectile must be destroyed; a destroyed Unity object compares equal to
        // null.
        Host.Run(3.1f);
        Assert.True(magic == null);

        // The shield lasts only while button 4 is held, so the fact holds it for one frame and
        // then releases it.
        Input.Hold(KeyCode.Joystick1Button4);
        Host.Step();
        Assert.True(player.ShieldOK());
        Assert.True(anim.GetBool("Shield"));
        Input.Release(KeyCode.Joystick1Button4);
        Host.Step();
        Assert.False(player.ShieldOK());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DodgeButtonDashesSidewaysWithTheStickAndForwardWhenPushedForward()
    {
        var player = BuildMain();
        Marker("Enemy", new Vector3(0, 0, 20));
        LockOn();
        // The stick is set only for the press frame and then cleared, so the dodge direction comes
        // from that frame alone.
        Input.SetAxis("Horizontal", 1);
        Press(KeyCode.Joystick1Button1);
        Input.SetAxis("Horizontal", 0);
        Assert.True(player.GetComponent<Animator>().GetBool("DodgeR"));
        Host.Run(1f);
        // 25 per second for 0.5 s, plus the one frame walked sideways with the stick.
        Assert.InRange(player.transform.position.x, 12.4f, 12.9f);

        // Forward stick with the dodge button sets Dash rather than DodgeR.
        float z = player.transform.position.z;
        Input.SetAxis("Vertical", 1);
        Press(KeyCode.Joystick1Button1);
        Input.SetAxis("Vertical", 0);
        Assert.True(player.GetComponent<Animator>().GetBool("Dash"));
        // After one second z must have grown by more than 8, toward the target at z 20.
        Host.Run(1f);
        Assert.True(player.transform.position.z - z > 8f); // toward the target it faces
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StaminaSpentToTenOrLessBlocksCombatAndRefillsUpToStaminaMax()
    {
        var player = BuildMain();
        Marker("Enemy", new Vector3(0, 0, 5));
        LockOn();
        Manager.AddExp(100); // level 2: staminaMax 100 -> 110
        for (int i = 0; i < 9; i++) player.StaminaMinus(); // the attack clips' events
        // At 10 stamina, button 0 must not start an attack.
        Assert.Equal(10f, player.StaminaPass(), 1);
        Press(KeyCode.Joystick1Button0);
        Assert.False(player.AttackIn());

        Host.Run(7.5f); // up to 2 s before regaining, then 20 per second
        // Going from 10 to 110 is 100 at 20 per second, which takes 5 s; with up to 2 s of waiting
        // that is 7 s, inside the 7.5 s run, and the refill stops at staminaMax.
        Assert.Equal(GameManager.staminaMax, player.StaminaPass());
        Assert.Equal(110f, GameManager.staminaMax);
        Press(KeyCode.Joystick1Button0);
        Assert.True(player.AttackIn());
        Assert.Empty(Host.Errors);
    }

    // ----- J16 taking damage -----

    [Fact]
    public void AKnightsSwordHitsThePlayerForItsAttackMinusDefence()
    {
        var player = BuildMain();
        var knight = Knight();
        float full = Health(player);
        // The player starts at full health, GameManager.HPMax.
        Assert.Equal(GameManager.HPMax, full);

        Swing(knight);
        // The expected damage is the knight's attack points minus the static currentDefensePoint,
        // and it must be positive for the check to mean anything.
        float damage = knight.EnemyAttackP() - GameManager.currentDefensePoint;
        Assert.True(damage > 0);
        Assert.Equal(full - damage, Health(player));
        // A light hit plays LightHit and does not end the game.
        Assert.Equal("LightHit", player.GetComponent<Animator>().CurrentState());
        Assert.False(Manager.GameOverOK());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ARaisedShieldBlocksTheKnightsSword()
    {
        var player = BuildMain();
        // The block clip is given a name so that its entry in AudioSource.Played can be
        // identified.
        player.blockSound = new AudioClip { name = "block" };
        var knight = Knight();
        LockOn(); // the knight is the target
        Input.Hold(KeyCode.Joystick1Button4);
        Host.Step();
        Swing(knight);
        Assert.Equal(GameManager.HPMax, Health(player));
        Assert.Equal(1, player.DefenseCount());
        Assert.True(player.GetComponent<Animator>().GetBool("SDamage"));
        Assert.Contains(player.blockSound, AudioSource.Played);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AtZeroHealthThePlayerDiesAndTheGameIsOver()
    {
        var player = BuildMain();
        var knight = Knight();
        // With 1000 attack points the hit far exceeds the player's health, and health must clamp
        // at 0 rather than go negative.
        knight.AttackPointSet(1000);

        Swing(knight);
        Assert.Equal(0f, Health(player));
        Assert.True(player.DeathTrue());
        Assert.True(player.GetComponent<Animator>().GetBool("Death"));
        // On death the main camera is reparented under neckPosition.
        Assert.Same(player.neckPosition.transform, player.mainCamera.transform.parent);
        Assert.True(Manager.GameOverOK());

        // A dead player takes no more hits, and an Anglerox in chase range stays put.
        var boss = EnemyScene.Spawn(EnemyScene.Anglerox(), new Vector3(0, 0, 20));
        // 0.3 s lets the Anglerox start before the second swing.
        Host.Run(0.3f);
        Swing(knight);
        Assert.Equal(0f, Health(player));
        Host.Run(1f);
        Assert.Null(EnemyScene.Goal(boss));
        Assert.Empty(Host.Errors);
    }

    // ----- J17 music and animator sets -----

    [Fact]
    public void MusicAndAnimatorSetFollowLockOnAndTheHome()
    {
        var player = BuildMain();
        var anim = player.GetComponent<Animator>();
        // The three controllers are distinct instances, so Assert.Same can tell which one is on
        // the Animator.
        player.animController1 = new RuntimeAnimatorController();
        player.animController2 = new RuntimeAnimatorController();
        player.animController4 = new RuntimeAnimatorController();
        Marker("Enemy", new Vector3(0, 0, 5));
        // Unlocked in the field, bgm1 plays and controller 1 is in use.
        Host.Step();
        Assert.True(player.bgm1.activeSelf);
        Assert.False(player.bgm2.activeSelf);
        Assert.Same(player.animController1, anim.runtimeAnimatorController);

        LockOn();
        Assert.False(player.bgm1.activeSelf);
        Assert.True(player.bgm2.activeSelf);
        Assert.Same(player.animController2, anim.runtimeAnimatorController);

        LockOn(); // the same button lets go
        Assert.True(player.bgm1.activeSelf);
        Assert.False(player.bgm2.activeSelf);
        Assert.Same(player.animController1, anim.runtimeAnimatorController);

        // One frame after GameManager.EnviroIn, the player must be using animController4.
        Manager.EnviroIn();
        Host.Step();
        Assert.Same(player.animController4, anim.runtimeAnimatorController);
        Assert.Empty(Host.Errors);
    }

    // ----- J18 voice toggle -----

    [Fact]
    public void LTRTTogglesTheVoiceLabelAtMostOnceInOneAndAHalfSeconds()
    {
        var player = BuildMain();
        player.voiceSound = new AudioClip { name = "voice" };
        var label = player.voiceText.GetComponent<TextMeshProUGUI>();
        Assert.Equal("VOICE ON", label.text);

        // LTRT is an axis, so a press is one frame at 1 followed by a frame at 0.
        Input.SetAxis("LTRT", 1);
        Host.Step();
        Input.SetAxis("LTRT", 0);
        Host.Step();
        Assert.Equal("VOICE OFF", label.text); // the label names the next press's action
        // Single requires the voice clip to have played exactly once.
        Assert.Single(AudioSource.Played, player.voiceSound);

        // 1.4 s after the toggle is still inside the 1.5 s guard, so the second pull must be
        // ignored.
        Host.Run(1.4f);
        Input.SetAxis("LTRT", 1);
        Host.Step();
        Input.SetAxis("LTRT", 0);
        Assert.Equal("VOICE OFF", label.text);

        // Another 0.1 s, on top of the 1.4 s and the frames already stepped, passes 1.5 s, so the
        // third pull switches the label back.
        Host.Run(0.1f);
        Input.SetAxis("LTRT", 1);
        Host.Step();
        Assert.Equal("VOICE ON", label.text);
        Assert.Empty(Host.Errors);
    }

    // ----- J19 camera glide -----

    [Fact]
    public void Button9GlidesTheAnimCameraFromTheFreeCameraToTheTargetInOneSecond()
    {
        var player = BuildMain();
        var animCamera = player.animCamera.GetComponent<Camera>();
        // Start and end points are captured before the press; the glide runs from the free camera,
        // mainCamera2, to target.
        Vector3 from = player.mainCamera2.transform.position, to = player.target.position;
        // The press enables the anim camera's Camera and disables its ThirdPersonCamera script for
        // the length of the glide.
        Press(KeyCode.Joystick1Button9);
        Assert.True(animCamera.enabled);
        Assert.False(player.animCamera.GetComponent<ThirdPersonCameraWithLockOn.ThirdPersonCamera>().enabled);

        Host.Run(0.5f); // it moves in the physics steps after the press
        // At 0.5 s the camera is within 0.05 of the midpoint, so the motion is linear over one
        // second.
        Assert.True((player.animCamera.transform.position - Vector3.Lerp(from, to, 0.5f)).magnitude < 0.05f);
        // At 0.95 s the glide is still running; by 1.05 s the camera sits exactly on the target
        // and ThirdPersonCamera is back on.
        Host.Run(0.45f);
        Assert.True(animCamera.enabled);
        Host.Run(0.1f);
        Assert.Equal(to, player.animCamera.transform.position);
        Assert.False(animCamera.enabled);
        Assert.True(player.animCamera.GetComponent<ThirdPersonCameraWithLockOn.ThirdPersonCamera>().enabled);
        Assert.Empty(Host.Errors);
    }

    // ----- J9 home areas -----

    [Fact]
    public void InsideHome1ThePlayerWalksAtTwoAndLeavingReturnsToTheField()
    {
        // Home1 is placed before BuildMain, so the player starts inside the 6-wide box, whose edge
        // along z is at 3.
        Zone("Home1", Vector3.zero, 6f);
        var player = BuildMain();
        Input.SetAxis("Vertical", 1);
        // Inside Home1 the speed is 2 per second.
        Host.Run(1f);
        Assert.False(Manager.InField());
        Assert.InRange(player.transform.position.z, 1.9f, 2.1f);

        Assert.True(Host.RunUntil(() => Manager.InField(), 2f)); // out past the edge at 3
        float z = player.transform.position.z;
        // Back in the field the speed returns to 9 per second.
        Host.Run(1f);
        Assert.InRange(player.transform.position.z - z, 8.8f, 9.2f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Home2RefillsPotionsAndHome3SetsATargetButNotWithinThreeSecondsOfEachOther()
    {
        var player = BuildMain();
        var manager = Manager;
        // One potion is used first, so Home2's refill back to 3 can be seen.
        manager.UsePotionA();
        Zone("Home2", new Vector3(10, 0, 0));
        Zone("Home3", new Vector3(-10, 0, 0));

        // Moving the player into the box and stepping one frame triggers the area.
        player.transform.position = new Vector3(10, 0, 0);
        Host.Step();
        Assert.Equal(3, manager.PotionNum());

        Vector3 home3 = new Vector3(-10, 0, 0);
        player.transform.position = home3;
        Host.Step();
        Assert.False(manager.TargetingState()); // both areas wait 3 s after either one

        player.transform.position = Vector3.zero;
        // Home2 was entered at about t=0, and 2.7 s later is still within the three-second wait.
        Host.Run(2.7f);
        player.transform.position = home3;
        Host.Step();
        Assert.False(manager.TargetingState());

        player.transform.position = Vector3.zero;
        // 0.3 s more passes three seconds, so Home3 now turns targeting on and picks a target
        // index from 0 to 6.
        Host.Run(0.3f);
        player.transform.position = home3;
        Host.Step();
        Assert.True(manager.TargetingState());
        Assert.InRange(manager.TargetNumberA(), 0, 6);
        Assert.Empty(Host.Errors);
    }

    // ----- J10 potions -----

    [Fact]
    public void DPadRightDrinksAPotionThatHealsToFull()
    {
        var player = BuildMain();
        // 70 damage leaves the 30 that is checked below.
        player.GetComponent<SimplePlayerHealth>().TakeDamage(Vector3.zero, Vector3.zero, 70, null);
        // D_PADH at 1 for one frame drinks a potion: the count falls from 3 to 2 at once, but
        // health rises only when HealPotion, the clip's event, runs.
        Input.SetAxis("D_PADH", 1);
        Host.Step();
        Input.SetAxis("D_PADH", 0);
        Assert.Equal(2, Manager.PotionNum());
        Assert.True(player.GetComponent<Animator>().GetBool("Potion"));
        Assert.Equal(30f, Health(player));
        player.HealPotion(); // the drinking clip's event
        Assert.Equal(GameManager.HPMax, Health(player));
        Assert.Empty(Host.Errors);
    }

    // ----- J12 pickups -----

    [Fact]
    public void HealRestoresFiftyAndSavesAndAGemIsTaken()
    {
        var player = BuildMain();
        player.GetComponent<SimplePlayerHealth>().TakeDamage(Vector3.zero, Vector3.zero, 70, null);
        // Both boxes sit at the player's height around the origin, so a single frame touches both.
        var heal = Zone("Heal", new Vector3(0, 1, 0));
        var gem = Zone("Gem", new Vector3(0, 1, 0));
        Host.Step();
        // 30 plus 50 is 80, and the heal pickup also writes the Attack save key.
        Assert.Equal(80f, Health(player));
        Assert.True(PlayerPrefs.HasKey("Attack"));
        // The heal pickup is deactivated, while the gem is destroyed.
        Assert.False(heal.activeSelf);
        Assert.True(gem == null);

        // Healing never passes the maximum.
        Zone("Heal", new Vector3(0, 1, 0));
        // A second heal from 80 would reach 130, but health stops at HPMax.
        Host.Step();
        Assert.Equal(GameManager.HPMax, Health(player));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ACageFreesItsCreatureBesideThePlayerOneCageAtATime()
    {
        var player = BuildMain();
        var cage1 = new GameObject("Cage");
        // Each zone is parented to its own "Cage" object, and that parent is what gets destroyed.
        Zone("Cage1", new Vector3(0, 1, 0)).transform.SetParent(cage1.transform);
        var cage2 = new GameObject("Cage");
        Zone("Cage2", new Vector3(0, 1, 0)).transform.SetParent(cage2.transform);
        Host.Step();
        var creature = GameObject.Find("Creature1(Clone)");
        // The creature appears two units to the player's right.
        Assert.Equal(player.transform.position + player.transform.right * 2, creature.transform.position);
        Assert.Null(GameObject.Find("Creature2(Clone)")); // both cages touched at once: one creature
        // 1.5 s later the first cage is destroyed and the second is still standing.
        Host.Run(1.5f);
        Assert.True(cage1 == null);
        Assert.True(cage2 != null);

        // A third cage touched after the first is gone frees its creature, so only simultaneous
        // touches are limited to one.
        Zone("Cage3", new Vector3(0, 1, 0)).transform.SetParent(new GameObject("Cage").transform);
        Host.Step();
        Assert.NotNull(GameObject.Find("Creature3(Clone)"));
        Assert.Empty(Host.Errors);
    }

    // ----- J13 terminal and shop -----

    [Fact]
    public void TerminalPanelShowsWhileThePlayerStandsInIt()
    {
        var player = BuildMain();
        var manager = Manager;
        Zone("Terminal", new Vector3(10, 0, 0));
        player.transform.position = new Vector3(10, 0, 0);
        // 0.1 s gives the physics steps time to report the player inside the zone.
        Host.Run(0.1f);
        Assert.True(manager.terminalPanel.activeSelf);
        player.transform.position = Vector3.zero;
        Host.Step();
        Assert.False(manager.terminalPanel.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheShopOpensAndAfterShopOffStaysShutForTenSecondsWhileThePlayerStaysInIt()
    {
        var player = BuildMain();
        var manager = Manager;
        // A trigger sphere of radius 2 at the origin encloses the player, so the panel opens
        // within 0.1 s.
        var shop = new GameObject("Shop");
        shop.tag = "Shop";
        var sphere = shop.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 2;
        Host.Run(0.1f);
        Assert.True(manager.shopPanel.activeSelf);

        // The panel is closed by hand, and ShopOff must then keep the trigger sphere disabled for
        // ten seconds.
        manager.shopPanel.SetActive(false); // the shop's close button
        player.ShopOff();
        // At 9.9 s the sphere is still off, so the player standing inside does not reopen the
        // panel; 0.2 s later it is back on and the panel shows again.
        Host.Run(9.9f);
        Assert.False(sphere.enabled);
        Assert.False(manager.shopPanel.activeSelf);
        Host.Run(0.2f);
        Assert.True(manager.shopPanel.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
