/*
 * Exercises the combat scripts in a simulated scene. Each test builds objects through BuildMain,
 * Scenes and Host, advances frames with Host.Step or Host.Run, and presses buttons through
 * Input.Press. It then reads health, level labels, colliders, animator flags, played clips and
 * saved PlayerPrefs. The private helpers near the top spawn prefabs turned to face -z, read an
 * enemy's level label, and deliver hits the way the enemy scripts do. CardSystem and SwordSystem
 * keep their card stats private, so the card tests read them by reflection. Most tests finish by
 * checking that Host.Errors is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EnemyAI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The player's sword, the swept blade colliders, the card upgrades, the ally dog and enemy
/// health (jobs J20, J21, J22, J26, J27).
/// </summary>
public class CombatTests : SceneTest
{
    /// <summary>
    /// Instantiates with a 180 degree yaw, so the spawned object's forward is world -z, and a
    /// knight placed at positive z faces back toward the origin.
    /// </summary>
    static GameObject Spawn(GameObject prefab, Vector3 at) => Object.Instantiate(prefab, at, Quaternion.Euler(0, 180, 0));

    /// <summary>
    /// Zip pairs the two sequences and stops at the shorter one, so only as many points as both
    /// share are compared, and callers that need an exact count check it separately, as the
    /// six-vertex test does; points are compared with ==, not with a tolerance.
    /// </summary>
    static void AssertNear(Vector3[] expected, IEnumerable<Vector3> actual) =>
        Assert.All(expected.Zip(actual), p => Assert.True(p.First == p.Second, $"{p.First} != {p.Second}"));

    /// <summary>
    /// Reads the text of the enemy's LVCanvas/Text label, which the health test expects to show the
    /// knight's level plus one.
    /// </summary>
    static string Label(GameObject enemy) => enemy.transform.Find("LVCanvas/Text").GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Reads the colour of the same label, which the bounty tests expect to be red on marked
    /// targets and white otherwise.
    /// </summary>
    static Color LabelColor(GameObject enemy) => enemy.transform.Find("LVCanvas/Text").GetComponent<TextMeshProUGUI>().color;

    /// <summary>A hit as the enemy scripts deliver it (EnemyA4's sword and claw handlers).</summary>
    static void Hit(GameObject enemy, float damage) =>
        enemy.GetComponent<EnemyHealth>().TakeDamage(enemy.transform.position, enemy.transform.position, damage, null);

    // ----- J20 the player's sword -----

    /// <summary>The player locked on to a knight and swinging (the clip's BoxOn event).</summary>
    static (PlayerAction player, GameObject knight) LockedOnSwing()
    {
        var player = BuildMain();
        // Runs on a fresh main scene each time; returning the tuple lets a test reach both the
        // player and the knight it locked on to.
        return (player, LockOnAndAttack(player));
    }

    /// <summary>A knight in front of the player, locked on to, and the attack button pressed.</summary>
    static GameObject LockOnAndAttack(PlayerAction player)
    {
        // Places the knight two units ahead on +z, facing the player, which is within reach of the
        // sword once the blade is switched on.
        var knight = Spawn(Scenes.Knight(), new Vector3(0, 0, 2));
        Host.Step();
        // Gives each step its own frame: a frame so the knight exists before the lock-on button
        // (Joystick1Button8), then lock-on, then the attack button (Joystick1Button0); the Attack
        // flag asserted below confirms the swing started.
        Input.Press(KeyCode.Joystick1Button8);
        Host.Step();
        Input.Press(KeyCode.Joystick1Button0);
        Host.Step();
        Assert.True(player.GetComponent<Animator>().GetBool("Attack"));
        return knight;
    }

    [Fact]
    public void SwordSwingHitsTheLockedOnKnightAndGrantsExperience()
    {
        var (player, knight) = LockedOnSwing();
        var manager = Manager;
        float full = knight.GetComponent<EnemyHealth>().HealthReturn();

        // BoxOn stands in for the animation event that switches the blade on, and one frame then
        // lets the contact be processed.
        player.BoxOn();
        Host.Step();

        // The sword's SwordCollider reaches the knight first (EnemyA4.EnemyHit2): the player's
        // whole attack, no defence, and the blade is switched off for the rest of the swing.
        Assert.Empty(Host.Errors);
        Assert.Equal(full - GameManager.totalAttackPoint, knight.GetComponent<EnemyHealth>().HealthReturn());
        Assert.Equal("EXP +1", manager.expText.text);
        Assert.False(player.GetComponentInChildren<SwordCollider>().GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void EachSwingHitsOnceAndTheNextSwingHitsAgain()
    {
        var (player, knight) = LockedOnSwing();
        var health = knight.GetComponent<EnemyHealth>();
        float full = health.HealthReturn();

        player.BoxOn();
        Host.Run(0.5f);   // the blade stays in the knight for the rest of the swing
        // Half a second of continued overlap still costs exactly one attack, because the blade
        // switched itself off after the first contact.
        Assert.Equal(full - GameManager.totalAttackPoint, health.HealthReturn());

        player.AttackDelay();   // the clip ends
        Host.Run(0.3f);
        Input.Press(KeyCode.Joystick1Button0);
        Host.Step();
        // A fresh press starts a second swing, and its BoxOn must land again.
        player.BoxOn();
        Host.Step();
        Assert.Empty(Host.Errors);
        // For example, with 100 health and totalAttackPoint 10, health reads 90 after the first
        // swing and 80 after the second.
        Assert.Equal(full - 2 * GameManager.totalAttackPoint, health.HealthReturn());
    }

    // ----- J21 swept blade colliders -----

    static GameObject Blade(string name, params System.Type[] components)
    {
        // Puts the hilt at the object's origin and a Tip child one unit ahead on local z; Swing
        // and the expected vertices rely on that one-unit length.
        var blade = new GameObject(name, components);
        Scenes.Child(blade, "Tip").transform.localPosition = new Vector3(0, 0, 1);
        return blade;
    }

    static GameObject TrailObject(string name)
    {
        var trail = new GameObject(name, typeof(MeshFilter), typeof(MeshCollider));
        trail.AddComponent<TrailCollider>();
        return trail;
    }

    /// <summary>Swings the blade a quarter turn about a shoulder behind it.</summary>
    static void Swing(GameObject blade)
    {
        // Moves the blade from hilt (0,0,0) and tip (0,0,1) to hilt (0.5,0,-0.5) with yaw 90,
        // which turns local +z into world +x, so the tip lands at (1.5,0,-0.5); both expected
        // vertex sets below are these two poses.
        blade.transform.position = new Vector3(0.5f, 0, -0.5f);
        blade.transform.rotation = Quaternion.Euler(0, 90, 0);
    }

    [Fact]
    public void SwordColSweepsAMeshFromTheOldBladeToTheNewOneWhileThePlayerAttacks()
    {
        var player = BuildMain();
        // Both trail objects are created by name before SwordCol is added and the first frame
        // runs.
        TrailObject("TrailCollider1");
        TrailObject("TrailCollider2");
        var blade = Blade("Blade", typeof(MeshFilter), typeof(MeshCollider), typeof(Rigidbody));
        var col = blade.AddComponent<SwordCol>();
        col.rooter = player.gameObject;
        col.TipPosition = blade.transform.Find("Tip");
        col.boxC = blade.AddComponent<BoxCollider>();
        // This first frame runs with no attack, and the old hilt and tip expected below are this
        // resting pose.
        Host.Step();
        var collider = blade.GetComponent<MeshCollider>();
        Assert.False(collider.enabled); // no attack: no sweep

        LockOnAndAttack(player);
        Swing(blade);
        Host.Step();

        Assert.Empty(Host.Errors);
        Assert.True(collider.enabled && collider.isTrigger && collider.convex);
        // Maps each vertex through the blade's current transform into world space before
        // comparing.
        var world = collider.sharedMesh.vertices.Select(v => blade.transform.TransformPoint(v)).ToArray();
        // The six vertices are both old points, two midpoints and both new points; only the first
        // two and the last two are checked.
        Assert.Equal(6, world.Length);
        // The old hilt and tip, then (after the two midpoints) the hilt and tip now.
        AssertNear(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 1) }, world.Take(2));
        AssertNear(new[] { new Vector3(0.5f, 0, -0.5f), new Vector3(1.5f, 0, -0.5f) }, world.Skip(4));
    }

    [Fact]
    public void TrailColliderSweepsOnlyWhileTheSwingIsOn()
    {
        var blade = Blade("Blade");
        // Adds a second blade edge, raised 0.2 on local y, and feeds it to the trail's second pair
        // of start and end fields.
        Scenes.Child(blade, "Tip2").transform.localPosition = new Vector3(0, 0.2f, 1);
        var trailObject = TrailObject("TrailCollider1");
        var trail = trailObject.GetComponent<TrailCollider>();
        trail.startPosition = blade.transform;
        trail.endPosition = blade.transform.Find("Tip");
        trail.startPosition2 = blade.transform;
        trail.endPosition2 = blade.transform.Find("Tip2");
        // A frame runs before switching on, so the resting pose is what the trail sweeps from.
        Host.Step();

        trail.SetSwordCollider(true);
        Swing(blade);
        Host.Step();

        var collider = trailObject.GetComponent<MeshCollider>();
        Assert.True(collider.enabled && collider.isTrigger && collider.convex);
        // AssertNear compares only the first four vertices: the old start and end, then the new
        // start and end of the first pair. The trail object sits unrotated at the origin, so its
        // local vertices already equal world points.
        AssertNear(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 1), new Vector3(0.5f, 0, -0.5f), new Vector3(1.5f, 0, -0.5f) },
            collider.sharedMesh.vertices);

        trail.SetSwordCollider(false);
        Host.Step();
        // Switching off here is checked after one frame, while TrailColliderE below clears its
        // collider within the call itself.
        Assert.False(collider.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TrailColliderESweepsTheBladePointsItWasGiven()
    {
        var blade = Blade("Blade");
        var trailObject = new GameObject("TrailColliderE", typeof(MeshFilter), typeof(MeshCollider));
        var trail = trailObject.AddComponent<TrailColliderE>();
        Host.Step();

        var tip = blade.transform.Find("Tip");
        // Passes the same transform as both starts and the Tip as both ends, so the two edges
        // coincide.
        trail.SwordPosition(blade.transform, blade.transform, tip, tip);
        trail.SetSwordCollider(true);
        Swing(blade);
        Host.Step();

        var collider = trailObject.GetComponent<MeshCollider>();
        Assert.True(collider.enabled && collider.isTrigger);
        AssertNear(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 1), new Vector3(0.5f, 0, -0.5f), new Vector3(1.5f, 0, -0.5f) },
            collider.sharedMesh.vertices);

        trail.SetSwordCollider(false);
        Assert.False(collider.enabled);
        Assert.Empty(collider.sharedMesh.vertices);
        Assert.Empty(Host.Errors);
    }

    // ----- J22 card upgrades -----

    /// <summary>The card panel as the scene holds it: the deck's sprites, two card images, texts, sounds.</summary>
    static T CardTable<T>(int cards) where T : MonoBehaviour
    {
        // Puts an AudioSource on the same object because the systems play their select and result
        // clips; AudioSource.Played, checked later, lists played clips in order.
        var system = new GameObject("Cards", typeof(AudioSource)).AddComponent<T>();
        dynamic panel = system;   // CardSystem and SwordSystem share these Inspector fields
        // Creates sprites named Card0 up to one less than the count; tests map a shown sprite back
        // to its deck index with Array.IndexOf.
        panel.cardData = Enumerable.Range(0, cards).Select(i => new Sprite { name = "Card" + i }).ToArray();
        panel.card1 = new GameObject("Card1").AddComponent<Image>();
        panel.card2 = new GameObject("Card2").AddComponent<Image>();
        panel.gemText = new GameObject("GemText", typeof(TextMeshProUGUI));
        panel.resultText = new GameObject("ResultText", typeof(TextMeshProUGUI));
        panel.cardSelectSound = new AudioClip { name = "select" };
        panel.resultSound = new AudioClip { name = "result" };
        return system;
    }

    /// <summary>A card's stat; CardSystem keeps the cards' stats to itself.</summary>
    static float Stat(CardSystem cards, int card, string stat)
    {
        // The private cardStats dictionary is keyed by float, so the int card index converts to an
        // equal float key, and the stat is then read by property name from that CardStats entry.
        var table = (Dictionary<float, CardStats>)typeof(CardSystem).GetField("cardStats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cards);
        return (float)typeof(CardStats).GetProperty(stat).GetValue(table[card]);
    }

    [Fact]
    public void DrawnCardsShowTheResultThreeSecondsLaterAndTheHeldCardsRise()
    {
        BuildMain();
        var cards = CardTable<CardSystem>(22);
        Host.Step();
        Assert.False(cards.resultText.activeSelf);

        Input.Press(KeyCode.Alpha1);
        Host.Step();
        int first = System.Array.IndexOf(cards.cardData, cards.card1.sprite);
        int second = System.Array.IndexOf(cards.cardData, cards.card2.sprite);
        string[] names = { "Attack", "Defense", "Stamina", "AttackRange" };
        // If both slots show the same card, its stats are counted once, since only that single
        // entry changes.
        var before = names.Select(n => Stat(cards, first, n) + (first == second ? 0 : Stat(cards, second, n))).ToArray();
        // The result must still be hidden at 2.9 s and shown by 3.1 s after the draw.
        Host.Run(2.9f);
        Assert.False(cards.resultText.activeSelf);
        Host.Run(0.2f);

        string stat = names[cards.SelectedStatus()];
        Assert.True(cards.resultText.activeSelf);
        // ResultStatus is formatted with one decimal, for example Attack +1.5.
        Assert.Equal(stat + " +" + cards.ResultStatus().ToString("f1"), cards.resultText.GetComponent<TextMeshProUGUI>().text);
        // Exactly the draw sound and then the result sound are played.
        Assert.Equal(new[] { "select", "result" }, AudioSource.Played.Select(c => c.name));
        float after = Stat(cards, first, stat) + (first == second ? 0 : Stat(cards, second, stat));
        // The held cards' combined stat rises by twice the result: each of two different cards
        // gains it once, or one card drawn twice gains it twice. For example, 4.0 before with a
        // result of 1.5 gives 7.0, compared to three decimals.
        Assert.Equal(before[cards.SelectedStatus()] + 2 * cards.ResultStatus(), after, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ACardPickIsIgnoredForASecondAfterThePrevious()
    {
        BuildMain();
        var cards = CardTable<CardSystem>(22);
        Host.Step();

        Input.Press(KeyCode.Alpha1);
        Host.Step();
        Input.Press(KeyCode.Alpha2);
        Host.Step();
        // The second pick, one frame later, is dropped, so there is still one sound.
        Assert.Single(AudioSource.Played);

        // After a full second, a pick is accepted again.
        Host.Run(1f);
        Input.Press(KeyCode.Alpha2);
        Host.Step();
        Assert.Equal(2, AudioSource.Played.Count);
    }

    /// <summary>A sword card's stat; SwordSystem keeps them to itself too.</summary>
    static float SwordStat(SwordSystem swords, int card, string stat)
    {
        // Uses the same private field name and float keys as CardSystem, but with SwordStats
        // entries.
        var table = (Dictionary<float, SwordStats>)typeof(SwordSystem).GetField("cardStats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(swords);
        return (float)typeof(SwordStats).GetProperty(stat).GetValue(table[card]);
    }

    [Fact]
    public void SwordCardDrawShowsItsResultThreeSecondsLaterAndTheHeldCardsRise()
    {
        BuildMain();
        var swords = CardTable<SwordSystem>(8);
        Host.Step();
        for (int i = 0; i < 4; i++) swords.SwordLevelUp();   // the deck grows to 8 cards

        // Joystick1Button0 draws here, where the stat cards used Alpha1.
        Input.Press(KeyCode.Joystick1Button0);
        Host.Step();
        int first = System.Array.IndexOf(swords.cardData, swords.card1.sprite);
        Assert.InRange(first, 4, 7);   // a card added by a level-up
        int second = System.Array.IndexOf(swords.cardData, swords.card2.sprite);
        string[] names = { "Normal", "Fire", "Electric", "Poison" };
        var before = names.Select(n => SwordStat(swords, first, n) + (first == second ? 0 : SwordStat(swords, second, n))).ToArray();
        // Three seconds after the draw the result is expected to be shown, as with the stat cards.
        Host.Run(3f);

        string stat = names[swords.SelectedStatus()];
        Assert.True(swords.resultText.activeSelf);
        Assert.Equal(stat + " +" + swords.ResultStatus().ToString("f1"), swords.resultText.GetComponent<TextMeshProUGUI>().text);
        float after = SwordStat(swords, first, stat) + (first == second ? 0 : SwordStat(swords, second, stat));
        Assert.Equal(before[swords.SelectedStatus()] + 2 * swords.ResultStatus(), after, 3);
        Assert.Empty(Host.Errors);
    }

    // ----- J26 the ally dog -----

    static GameObject Dog()
    {
        // Builds a creature body tagged Friend with box-collider claws; ClawR sits 0.5 up and 0.8
        // ahead and is the claw the bite check reads.
        var dog = Scenes.EnemyBody("Creature1");
        dog.tag = "Friend";
        var ai = dog.AddComponent<DogController>();
        ai.clawL = Scenes.Child(dog, "ClawL", typeof(BoxCollider));
        ai.clawR = Scenes.Child(dog, "ClawR", typeof(BoxCollider));
        ai.clawR.transform.localPosition = new Vector3(0, 0.5f, 0.8f);
        // Registers the dog as a prefab so Spawn can instantiate it like the knight.
        return Host.Prefab(dog);
    }

    [Fact]
    public void DogRunsAtTheNearestEnemyAndAttacksIt()
    {
        BuildMain(new Vector3(100, 0, 100));   // the player out of the knights' reach
        var knight = Scenes.Knight();
        var far = Spawn(knight, new Vector3(0, 0, -12));   // found first, but farther
        var near = Spawn(knight, new Vector3(0, 0, 6));
        // Drops the dog in three units up, between the two knights: 6 units from the near one and
        // 12 from the far one.
        var dog = Spawn(Dog(), new Vector3(0, 3, 0));
        var ai = dog.GetComponent<DogController>();
        var anim = dog.GetComponent<Animator>();

        // Either attack flag shows the dog reached a target within five seconds.
        Assert.True(Host.RunUntil(() => anim.GetBool("Attack1") || anim.GetBool("Attack2"), 5f));
        Assert.Same(near.transform, ai.Enemytarget());
        // The navigation destination is the near knight's position, and the dog has moved toward
        // +z, where that knight stands.
        Assert.Equal(near.transform.position, dog.GetComponent<UnityEngine.AI.NavMeshAgent>().destination);
        Assert.True(dog.transform.position.z > 0);

        ai.BoxOn();   // the bite's claw event
        Assert.True(dog.transform.Find("ClawR").GetComponent<BoxCollider>().enabled);
        // The claw switches itself off again within 1.1 s of the event.
        Host.Run(1.1f);
        Assert.False(dog.transform.Find("ClawR").GetComponent<BoxCollider>().enabled);

        Object.Destroy(near);   // after the kill the dog turns to the one left
        Assert.True(Host.RunUntil(() => ai.Enemytarget() == far.transform, 1f));
        Assert.Empty(Host.Errors);
    }

    // ----- J27 enemy health -----

    [Fact]
    public void KnightHealthComesFromTheTablesShowsItsBarAndTheBodyDissolvesAfterDeath()
    {
        BuildMain();
        var manager = Manager;
        manager.AddExp(100);   // level 2
        var prefab = Scenes.Knight();
        var burn = new Material();
        prefab.GetComponent<EnemyHealth>().enemyMat = new[] { burn };
        // Before spawning, the Body renderer and enemyMat share one material asset.
        Scenes.Child(prefab, "Body", typeof(SkinnedMeshRenderer)).GetComponent<Renderer>().sharedMaterial = burn;
        var knight = Spawn(prefab, new Vector3(0, 0, 10));
        var other = Spawn(prefab, new Vector3(0, 0, 60));   // the same material asset, alive throughout
        var health = knight.GetComponent<EnemyHealth>();
        Host.Step();
        burn = knight.GetComponentInChildren<Renderer>().sharedMaterial;   // the knight's own copy

        int level = knight.GetComponent<EnemyA4>().EnemyLV();
        // Expected maximum health is the enemyHPMax2 entry for the knight's level plus 2 * 40.
        float full = GameManager.enemyHPMax2[level] + 2 * 40;
        Assert.Equal(full, health.HealthReturn());
        Assert.Equal((level + 1).ToString(), Label(knight));
        var bar = knight.transform.Find("HealthHUD(Clone)/Bar");
        // The health bar stays hidden until the first hit.
        Assert.False(bar.gameObject.activeSelf);

        // Losing a quarter of full health leaves three quarters, shown as a bar 75 units wide.
        Hit(knight, full / 4);
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(75f, bar.GetComponent<RectTransform>().sizeDelta.x, 3);
        Assert.Equal("EXP +2", manager.expText.text);

        // A second hit of full health is more than enough to kill, and KillOnce reporting true
        // marks the death.
        Hit(knight, full);
        Assert.True(health.KillOnce());
        Assert.True(knight.GetComponent<Animator>().GetBool("Death"));
        Assert.False(knight.transform.Find("Canvas").gameObject.activeSelf);
        Assert.Contains(AudioSource.Played, c => c?.name == "death");
        float killed = Time.time;

        // At 3.1 s after death the dissolve has started but is barely under way, with _BurnAmount
        // between 0.001 and 0.1.
        Host.Run(3.1f);
        Assert.InRange(burn.GetFloat("_BurnAmount"), 0.001f, 0.1f);
        // After Save, one killed knight reads 1 in PlayerPrefs.
        manager.Save();
        Assert.Equal(1, PlayerPrefs.GetInt("Enemy2Data"));
        Assert.True(Host.RunUntil(() => knight == null, 6f));
        // Burn reaches 1 by the time the knight is destroyed, about 8 s after death, while the
        // other knight's material stays at 0, so the dissolve touches only the dying enemy's copy.
        Assert.Equal(1f, burn.GetFloat("_BurnAmount"));
        Assert.Equal(0f, other.GetComponentInChildren<Renderer>().sharedMaterial.GetFloat("_BurnAmount"));
        Assert.InRange(Time.time - killed, 7.9f, 8.1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KillingTheBountyTargetCompletesTheQuestAndClearsTheMarks()
    {
        BuildMain();
        var manager = Manager;
        var prefab = Scenes.Knight();
        var target = Spawn(prefab, new Vector3(0, 0, 10));
        var other = Spawn(prefab, new Vector3(10, 0, 10));
        Host.Step();

        Random.InitState(1);   // the bounty board draws the knights (type 1)
        manager.ShowTheTarget();
        Assert.Equal(1, manager.TargetNumberA());
        // Both knights are of the drawn kind, so both labels turn red, not only the one killed
        // next.
        Assert.Equal(Color.red, LabelColor(target));
        Assert.Equal(Color.red, LabelColor(other));

        // 10000 damage is far beyond a knight's health, so one hit kills.
        Hit(target, 10000);
        // After 3.1 s the bounty is settled: targeting is off, the target number resets to -1, and
        // the surviving knight's label is white again.
        Host.Run(3.1f);
        Assert.False(manager.TargetingState());
        Assert.Equal(-1, manager.TargetNumberA());
        Assert.Equal(Color.white, LabelColor(other));
        manager.Save();
        Assert.Equal(1, PlayerPrefs.GetInt("Quest"));
        Assert.Equal(1, PlayerPrefs.GetInt("DefeatedTarget"));
        Assert.Equal(1 + 3 + 1, PlayerPrefs.GetInt("Enemy2Data"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ABountyOnAnotherKindLeavesTheKnightsUnmarked()
    {
        BuildMain();
        var manager = Manager;
        var knight = Spawn(Scenes.Knight(), new Vector3(0, 0, 10));
        Host.Step();

        Random.InitState(1);   // first visit: the knights (type 1)
        manager.ShowTheTarget();
        Random.InitState(3);   // second visit re-rolls: type 2, the dual-sword knights
        manager.ShowTheTarget();
        // Whatever the first draw marked, the re-roll leaves the knight's label white.
        Assert.Equal(Color.white, LabelColor(knight));
        Hit(knight, 10000);
        Host.Run(3.1f);

        Assert.Equal(Color.white, LabelColor(knight));
        // Killing a knight does not settle a bounty on another kind: targeting stays on and no
        // quest is counted, only the kill.
        Assert.True(manager.TargetingState());
        manager.Save();
        Assert.Equal(0, PlayerPrefs.GetInt("Quest"));
        Assert.Equal(0, PlayerPrefs.GetInt("DefeatedTarget"));
        Assert.Equal(1, PlayerPrefs.GetInt("Enemy2Data"));
    }

    [Fact]
    public void AFriendAngelCutByAKnightsSwordTakesTheKnightsAttackAndFlinches()
    {
        // Places the player 50 units off, so only the knight and the angel take part.
        BuildMain(new Vector3(50, 0, 0));
        // Places the knight 1.5 units ahead on +z, facing -z toward the angel at the origin.
        var knight = Spawn(Scenes.Knight(), new Vector3(0, 0, 1.5f)).GetComponent<EnemyA4>();
        Host.Step();   // the knight's blade is off until its swing
        var prefab = Scenes.EnemyBody("Ally");   // an allied angel on the Friend rig
        prefab.tag = "Friend";
        EnemyScene.Weapon(prefab, "root/pelvis/spine_01/spine_02/spine_03/clavicle_r/upperarm_r/lowerarm_r/hand_r/weapon_hand_r/Sword");
        var ai = prefab.AddComponent<EnemyA>();
        ai.shieldP = Scenes.Child(prefab, "ShieldP");
        ai.bladeEffect = Scenes.Effect("BladeHit");
        var friend = Spawn(Host.Prefab(prefab), Vector3.zero);
        var health = friend.GetComponent<EnemyHealth>();
        Host.Step();
        // The angel's health is twenty times GameManager.HPMax.
        Assert.Equal(GameManager.HPMax * 20, health.HealthReturn());
        friend.GetComponent<Animator>().Play("No hit", 3);

        knight.BoxOn();   // the knight's swing event: its blade (BSword) reaches the Friend
        Host.Step();

        // The loss equals the knight's EnemyAttackP exactly, and the angel's HUD bar appears, as
        // it does for an enemy.
        Assert.Equal(GameManager.HPMax * 20 - knight.EnemyAttackP(), health.HealthReturn());
        Assert.True(friend.GetComponent<Animator>().GetBool("Hit"));
        Assert.True(friend.transform.Find("HealthHUD(Clone)/Bar").gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
