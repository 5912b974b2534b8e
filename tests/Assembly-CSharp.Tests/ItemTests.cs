/*
 * Tests for three kinds of chest, each built the same way: a trigger box with an Animator, the
 * chest script and named children. Each test places a player away from the chest, steps the host
 * once, then moves the player onto the chest. It then runs the host in timed slices to check what
 * happens in order: the "Open" flag and sound, a child shown after 1.35 seconds, and that child
 * hidden after two more seconds. Depending on the chest, it also checks the reward (attack or a
 * saved icon), and finally that the chest is destroyed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J11 chests: Tresure, Tresure1 and IconTresure, opened by the player in "Main".</summary>
public class ItemTests : SceneTest
{
    // ----- scene pieces -----

    /// <summary>A chest: its animator, a trigger box and the script, with the given children.</summary>
    static T Chest<T>(params string[] children) where T : MonoBehaviour
    {
        // The 2×2×2 box is a trigger, so the player can walk into the chest and be detected
        // without colliding.
        var chest = Make("Chest", typeof(Animator), typeof(BoxCollider));
        chest.GetComponent<BoxCollider>().isTrigger = true;
        chest.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        // Children keep the order given, so child i is the i-th name; the script is added last,
        // after its children exist.
        foreach (var name in children) new GameObject(name).transform.SetParent(chest.transform);
        return chest.AddComponent<T>();
    }

    /// <summary>
    /// Swords(3) gives Sword0, Sword1 and Sword2.
    /// </summary>
    static string[] Swords(int n) => Enumerable.Range(0, n).Select(i => "Sword" + i).ToArray();

    /// <summary>
    /// Lists the indices of active children, skipping child 0; with 21 swords it checks 1 to 20.
    /// The chest needs at least one child, since Range throws on a negative count.
    /// </summary>
    static int[] Shown(Component chest) =>
        Enumerable.Range(1, chest.transform.childCount - 1).Where(i => chest.transform.GetChild(i).gameObject.activeSelf).ToArray();

    static void Touch(GameObject player, Component chest)
    {
        player.transform.position = chest.transform.position;
        // One step lets the trigger register the player at the chest's position.
        Host.Step();
    }

    // ----- J11 Tresure -----

    [Fact]
    public void TresureShowsTheSwordOfThePlayersLevelAndRaisesAttack()
    {
        var hub = Hub();
        var player = Player(new Vector3(10, 0, 0));
        var chest = Chest<Tresure>(Swords(21));
        chest.boxOpenSound = new AudioClip();
        Host.Step();
        hub.AddExp(300); // level 1 -> 3
        // Recorded after the level-up and before opening, so the later difference is the chest's
        // gain alone.
        float own = GameManager.currentAttackPoint;
        Assert.Empty(Shown(chest));

        Touch(player, chest);
        Assert.True(chest.GetComponent<Animator>().GetBool("Open"));
        Assert.Equal(new[] { chest.boxOpenSound }, AudioSource.Played);
        Host.Run(1.35f);
        // Level 3 shows child 3, which is Sword3.
        Assert.Equal(new[] { 3 }, Shown(chest)); // the display of sword m_level
        Host.Run(2f);
        Assert.Empty(Shown(chest));
        // At level 3 the gain must lie between 15 and 22.5.
        Assert.InRange(GameManager.totalAttackPoint - own, 3 * 5 * 1f, 3 * 5 * 1.5f);
        Host.Run(2f);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(chest == null);
        Assert.Empty(Host.Errors);
    }

    // ----- J11 Tresure1 -----

    [Fact]
    public void Tresure1ShowsItsSwordThenGoesWithoutGivingAttack()
    {
        Hub();
        var player = Player(new Vector3(10, 0, 5));
        var chest = Chest<Tresure1>("Box", "Sword");
        Host.Step();
        Assert.False(chest.transform.GetChild(1).gameObject.activeSelf);
        float attack = GameManager.totalAttackPoint;

        player.transform.position = new Vector3(0.5f, 0, 0.5f);
        Host.Step();
        Assert.True(chest.GetComponent<Animator>().GetBool("Open"));
        // The player is offset diagonally from the chest, so facing it means a forward direction
        // within 1 degree of (1,0,1).
        Assert.True(Vector3.Angle(chest.transform.forward, new Vector3(1, 0, 1)) < 1f); // faces the player
        Host.Run(1.35f);
        Assert.True(chest.transform.GetChild(1).gameObject.activeSelf);
        Host.Run(2f);
        Assert.False(chest.transform.GetChild(1).gameObject.activeSelf);
        Host.Run(2f);
        Assert.True(chest == null);
        Assert.Equal(attack, GameManager.totalAttackPoint);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Tresure1TouchedInTheFirstFrameBeforeTheGameStartsIsRemovedUnopened()
    {
        Hub();
        // The player starts inside the trigger, so it touches the chest on the very first step.
        var player = Player(Vector3.zero);
        var chest = Chest<Tresure1>("Box", "Sword");
        chest.boxOpenSound = new AudioClip();
        Host.Step();
        Assert.True(chest == null);
        Assert.Empty(AudioSource.Played); // never opened
        Assert.Empty(Host.Errors);
    }

    // ----- J11 IconTresure -----

    static IconTresure IconChest()
    {
        var chest = Chest<IconTresure>("Canvas");
        var image = Add<Image>("Image");
        // The image sits at Canvas/Image, the path the test looks up.
        image.transform.SetParent(chest.transform.GetChild(0));
        chest.boxOpenSound = new AudioClip();
        // Sixty distinct sprites, so the shown sprite's index identifies the icon.
        chest.iconImages = Enumerable.Range(0, 60).Select(_ => new Sprite()).ToArray();
        return chest;
    }

    static int[] SavedIcons(GameManager hub)
    {
        hub.Save();
        // Saves first, then reads keys Icon0 to Icon59 and returns the indices stored as 1.
        return Enumerable.Range(0, 60).Where(i => PlayerPrefs.GetInt("Icon" + i) == 1).ToArray();
    }

    [Fact]
    public void IconTresureShowsARandomIconAndGivesIt()
    {
        var hub = Hub();
        var player = Player(new Vector3(10, 0, 0));
        var chest = IconChest();
        var image = chest.transform.Find("Canvas/Image").GetComponent<Image>();
        Host.Step();
        Assert.False(image.gameObject.activeSelf);

        Touch(player, chest);
        Assert.True(chest.GetComponent<Animator>().GetBool("Open"));
        Host.Run(1.35f);
        Assert.True(image.gameObject.activeSelf);
        int icon = System.Array.IndexOf(chest.iconImages, image.sprite);
        Assert.InRange(icon, 0, 59);
        // While the icon is still shown, nothing is saved yet.
        Assert.Empty(SavedIcons(hub));
        Host.Run(2f);
        Assert.False(image.gameObject.activeSelf);
        Assert.Equal(new[] { icon }, SavedIcons(hub));
        Host.Run(2f);
        Assert.True(chest == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void IconTresureOpensOnceWhenThePlayerComesBack()
    {
        var hub = Hub();
        var player = Player(new Vector3(10, 0, 0));
        var chest = IconChest();
        Host.Step();

        Touch(player, chest);
        // Leaving and touching again must not reopen the chest: only one sound plays and only one
        // icon is saved.
        player.transform.position = new Vector3(10, 0, 0);
        Host.Step();
        Touch(player, chest);
        Host.Run(4f);
        Assert.Single(AudioSource.Played);
        Assert.Single(SavedIcons(hub));
    }
}
