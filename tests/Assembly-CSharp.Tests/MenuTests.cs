/*
 * Runs the menu-scene scripts (logo, three title variants, options, toggle panel, skybox changer
 * and ending) through xUnit facts. Each fact builds the objects a script reads and wires buttons
 * to its handlers as the scene would. It then advances the Host clock with Step and Run and checks
 * the recorded effects in SceneManager.Loaded, AudioSource.Played, Application.QuitRequested and
 * PlayerPrefs. Timed loads are bracketed: a run just short of the delay must leave Loaded empty,
 * and a short further run must show the scene. Static flags such as Title.modeSelect and the
 * language switches outlive any one object, so facts set them before the first Step.
 */
using System.Linq;
using System.Reflection;
using RenderHeads.Media.AVProVideo.Demos.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// SceneTest's constructor and Dispose call Host.Reset, and the constructor zeroes both modeSelect
/// statics, so no fact inherits another's scenes, sounds or mode.
/// </summary>
public class MenuTests : SceneTest
{
    [Fact]
    public void LogoHidesCursorAndLoadsTitleAfterSixSeconds()
    {
        Add<Logo>("Logo");
        // 5.9 s is just short of the six-second delay, so the cursor must already be hidden while
        // nothing has loaded yet.
        Host.Run(5.9f);
        Assert.False(Cursor.visible);
        Assert.Empty(SceneManager.Loaded);
        // The further 0.2 s crosses six seconds, and exactly one load of Title must have happened.
        Host.Run(0.2f);
        Assert.Equal(new[] { "Title" }, SceneManager.Loaded);
    }

    // ----- scene pieces -----

    /// <summary>A UI button whose onClick the scene wired to a script's method.</summary>
    static Button Button(string name, UnityAction onClick)
    {
        // Press on this button invokes the given script method through onClick, as a button wired
        // in the scene would.
        var b = Add<Button>(name);
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Menu scripts are created on an object that already carries an AudioSource, because the facts
    /// expect their click clips to show up in AudioSource.Played.
    /// </summary>
    static T Menu<T>(string name) where T : MonoBehaviour => Make(name, typeof(AudioSource)).AddComponent<T>();

    /// <summary>
    /// The labels are named Label0 to Label{n-1}, and the language facts compare their texts in
    /// this index order.
    /// </summary>
    static Text[] Labels(int n) => Enumerable.Range(0, n).Select(i => Add<Text>("Label" + i)).ToArray();

    static GameObject Hidden(string name)
    {
        // It starts inactive, so a fact can tell whether a script turned it on.
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // ----- J2 Title (Title) -----

    static Title TitleMenu(out Button newGame, out Button cont, out Button quit, out Button options)
    {
        var title = Menu<Title>("Title");
        // button is the click clip that the press handlers play, while buttonSound is a separate
        // source whose own clip marks a selection change; distinct AudioClip instances let the
        // facts tell them apart.
        title.button = new AudioClip();
        title.buttonSound = Add<AudioSource>("SelectSound");
        title.buttonSound.clip = new AudioClip();
        newGame = Button("New Game", title.GameBegin);
        cont = Button("Continue", title.Continue);
        quit = Button("Quit", title.GameEnd);
        options = Button("Options", title.ToOption);
        // New Game is the starting button, so moving the selection to Continue later counts as a
        // change.
        title.startButton = newGame;
        title.buttons = new[] { newGame.gameObject, cont.gameObject, quit.gameObject, options.gameObject };
        return title;
    }

    [Fact]
    public void TitleNewGamePlaysButtonSoundAndLoadsMainThreeSecondsLater()
    {
        var title = TitleMenu(out var newGame, out _, out _, out _);
        // It is set to 1 before the first frame, so the press can be seen resetting it to 0.
        Title.modeSelect = 1;
        Host.Step();

        newGame.Press();
        Assert.Equal(0, Title.modeSelect);
        Assert.Contains(title.button, AudioSource.Played);
        // 2.9 s and then 0.2 s bracket the three-second delay before Main loads.
        Host.Run(2.9f);
        Assert.Empty(SceneManager.Loaded);
        Host.Run(0.2f);
        Assert.Equal(new[] { "Main" }, SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TitleContinueSetsModeOneOnlyWhenASaveExists()
    {
        TitleMenu(out _, out var cont, out _, out _);
        Title.modeSelect = 1;
        Host.Step();

        // With no "Attack" key in PlayerPrefs, Continue acts as a new game and modeSelect drops
        // from 1 to 0.
        cont.Press();
        Assert.Equal(0, Title.modeSelect); // no save: a new game
        // The Attack key stands for an existing save, so the second press must set modeSelect to
        // 1.
        PlayerPrefs.SetInt("Attack", 10);
        cont.Press();
        Assert.Equal(1, Title.modeSelect);
        // Only the first load is checked, since each of the two Continue presses may schedule its
        // own load of Main.
        Host.Run(3.1f);
        Assert.Equal("Main", SceneManager.Loaded.First());
    }

    [Fact]
    public void TitleQuitsThreeSecondsLaterAndOptionsLoadsOptionsAtOnce()
    {
        TitleMenu(out _, out _, out var quit, out var options);
        Host.Step();

        // Quit is bracketed the same way: no request at 2.9 s, a request by 3.1 s.
        quit.Press();
        Host.Run(2.9f);
        Assert.False(Application.QuitRequested);
        Host.Run(0.2f);
        Assert.True(Application.QuitRequested);

        // Options loads with no delay, so one frame after the press is enough, and the quit did
        // not load any scene.
        options.Press();
        Host.Step();
        Assert.Equal(new[] { "Options" }, SceneManager.Loaded);
    }

    [Fact]
    public void TitleGamepadButton3WipesTheSave()
    {
        TitleMenu(out _, out _, out _, out _);
        // The save exists before the first frame, so its removal can be observed.
        PlayerPrefs.SetInt("Attack", 10);
        Host.Step();

        // The Step after the press lets the script's frame update see gamepad button 3 and delete
        // the save key.
        Input.Press(KeyCode.Joystick1Button3);
        Host.Step();
        Assert.False(PlayerPrefs.HasKey("Attack"));
    }

    [Fact]
    public void TitleButtonGainingSelectionPlaysSelectSound()
    {
        var title = TitleMenu(out _, out var cont, out _, out _);
        // After the first frame the select clip must not have played, so the initial focus does
        // not count as a selection change.
        Host.Step();
        Assert.DoesNotContain(title.buttonSound.clip, AudioSource.Played);

        // Select is called with no Step after it, so the select sound must play inside the
        // selection callback itself.
        cont.Select(); // gamepad navigation moves to Continue
        Assert.Contains(title.buttonSound.clip, AudioSource.Played);
    }

    // ----- J3 Title (Mode) -----

    static Mode ModeMenu(out Button newGame, out Button cont, out Button language, out Button quit)
    {
        var mode = Menu<Mode>("Mode");
        // Mode takes its click clip in buttonSound directly, whereas Title's buttonSound is an
        // AudioSource.
        mode.buttonSound = new AudioClip();
        newGame = Button("New Game", mode.NewGame);
        cont = Button("Continue", mode.Continue);
        language = Button("Language", mode.Language);
        quit = Button("Quit", mode.EndGame);
        mode.button1 = newGame;
        // Four labels, in the order New Game, Continue, Language, Quit, which is the order the
        // language fact checks.
        mode.gameInfo = Labels(4);
        return mode;
    }

    [Fact]
    public void ModeNewGameWipesSaveAndLoadsMainFiveSecondsLater()
    {
        var mode = ModeMenu(out var newGame, out _, out _, out _);
        // Unlike Title, Mode's New Game must delete an existing save.
        PlayerPrefs.SetInt("Attack", 10);
        Mode.modeSelect = 1;
        Host.Step();

        newGame.Press();
        Assert.Equal(0, Mode.modeSelect);
        Assert.False(PlayerPrefs.HasKey("Attack"));
        Assert.Contains(mode.buttonSound, AudioSource.Played);
        // 4.9 s and then 0.2 s bracket Mode's five-second delay, which is longer than Title's
        // three.
        Host.Run(4.9f);
        Assert.Empty(SceneManager.Loaded);
        Host.Run(0.2f);
        Assert.Equal(new[] { "Main" }, SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ModeContinueSetsModeOneOnlyWhenASaveExistsAndQuitQuits()
    {
        ModeMenu(out _, out var cont, out _, out var quit);
        Mode.modeSelect = 1;
        Host.Step();

        cont.Press();
        Assert.Equal(0, Mode.modeSelect); // no save: a new game
        PlayerPrefs.SetInt("Attack", 10);
        cont.Press();
        Assert.Equal(1, Mode.modeSelect);
        // Quit is requested at once, with no delay, while the load from the Continue presses is
        // still pending.
        quit.Press();
        Assert.True(Application.QuitRequested);
        // 5.1 s passes the five-second delay, and First is used because each of the two Continue
        // presses may load Main.
        Host.Run(5.1f);
        Assert.Equal("Main", SceneManager.Loaded.First());
    }

    [Fact]
    public void ModeLanguageSwitchesTheFourLabelsOncePerPress()
    {
        var mode = ModeMenu(out _, out _, out var language, out _);
        // For Mode, true means English. The flag is static, so it is set before the first frame
        // fills in the labels.
        Mode.language = true;
        Host.Step();
        Assert.Equal(new[] { "New Game", "Continue", "Language", "Quit" }, mode.gameInfo.Select(t => t.text));

        language.Press();
        // A second press within 0.6 s must be ignored; otherwise the two toggles would cancel and
        // the labels would stay English.
        language.Press(); // within 0.6 s: ignored
        Host.Step();
        Assert.Equal(new[] { "新しく遊ぶ", "続きから遊ぶ", "言語", "終了" }, mode.gameInfo.Select(t => t.text));

        // Once 0.6 s has passed the guard has lapsed, so the third press switches back to English.
        Host.Run(0.6f);
        language.Press();
        Host.Step();
        Assert.Equal("New Game", mode.gameInfo[0].text);
    }

    [Fact]
    public void ModeShowsDefeatedMonsterEntriesWhoseKillKeyExists()
    {
        var mode = ModeMenu(out _, out _, out _, out _);
        // Each monster has an icon object and a count object, and all four start hidden.
        mode.golem = new[] { Hidden("GolemIcon"), Hidden("GolemCount") };
        mode.snake = new[] { Hidden("SnakeIcon"), Hidden("SnakeCount") };
        // Only the key's presence matters: a stored 0 still reveals the golem entries, while the
        // absent SnakeKill key keeps the snake ones hidden.
        PlayerPrefs.SetInt("GolemKill", 0); // any value counts
        Host.Step();

        Assert.All(mode.golem, e => Assert.True(e.activeSelf));
        Assert.All(mode.snake, e => Assert.False(e.activeSelf));
    }

    // ----- J4 Title (Title1) -----

    static Title1 Title1Menu(out Button newGame, out Button cont, out Button language, out Button quit, out Button screen)
    {
        var title = Menu<Title1>("Title1");
        title.button = new AudioClip();
        newGame = Button("New Game", title.GameBegin);
        cont = Button("Continue", title.ContinueBegin);
        // Title1's Language button is bound to ToOption, which the language fact shows toggles the
        // labels; loading Options belongs to Screen Setting instead.
        language = Button("Language", title.ToOption);
        quit = Button("Quit", title.GameEnd);
        screen = Button("Screen Setting", title.ScreenSetting);
        title.startButton = newGame;
        title.gameInfo = Labels(4);
        return title;
    }

    [Fact]
    public void Title1NewGameWipesSaveAndLoadsMain()
    {
        var title = Title1Menu(out var newGame, out _, out _, out _, out _);
        // Title1's New Game deletes the save, as Mode's does and Title's does not.
        PlayerPrefs.SetInt("Attack", 10);
        Host.Step();

        newGame.Press();
        Assert.False(PlayerPrefs.HasKey("Attack"));
        Assert.Contains(title.button, AudioSource.Played);
        // 3.1 s passes the three-second delay before Main.
        Host.Run(3.1f);
        Assert.Equal(new[] { "Main" }, SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Title1ContinueKeepsSaveAndLoadsMain()
    {
        Title1Menu(out _, out var cont, out _, out _, out _);
        PlayerPrefs.SetInt("Attack", 10);
        // Title1 reports continuation through Title.modeSelect rather than a field of its own, and
        // starting it at 0 shows that the press sets it.
        Title.modeSelect = 0;
        Host.Step();

        cont.Press();
        Host.Run(3.1f);
        Assert.True(PlayerPrefs.HasKey("Attack"));
        Assert.Equal(1, Title.modeSelect); // Main continues the save
        Assert.Equal(new[] { "Main" }, SceneManager.Loaded);
    }

    [Fact]
    public void Title1QuitsThreeSecondsLaterAndScreenSettingLoadsOptions()
    {
        Title1Menu(out _, out _, out _, out var quit, out var screen);
        Host.Step();

        quit.Press();
        Host.Run(3.1f);
        Assert.True(Application.QuitRequested);
        // Screen Setting loads Options within one frame, and because Options is the only scene
        // loaded, the quit loaded nothing.
        screen.Press();
        Host.Step();
        Assert.Equal(new[] { "Options" }, SceneManager.Loaded);
    }

    [Fact]
    public void Title1LanguageSwitchesLabelsToJapaneseAndBack()
    {
        var title = Title1Menu(out _, out _, out var language, out _, out _);
        // Here false means English, with upper-case labels. This is the opposite of Mode.language
        // and OptionSetting2.language, where true means English.
        Title1.language = false;
        Host.Step();
        Assert.Equal(new[] { "NEW GAME", "CONTINUE", "LANGUAGE", "QUIT" }, title.gameInfo.Select(t => t.text));

        language.Press();
        Host.Step();
        Assert.Equal(new[] { "新しく遊ぶ", "続きから遊ぶ", "言語", "終了" }, title.gameInfo.Select(t => t.text));

        // Waiting 0.6 s keeps the second press clear of any repeat guard like Mode's.
        Host.Run(0.6f);
        language.Press();
        Host.Step();
        Assert.Equal("NEW GAME", title.gameInfo[0].text);
    }

    // ----- J5 Options (OptionSetting2, TogglePanel, SkyboxChanger) -----

    static OptionSetting2 OptionsMenu()
    {
        var options = Menu<OptionSetting2>("Options");
        options.buttonSound = new AudioClip();
        // A single TextMeshProUGUI label for the language text; the options script uses TMP where
        // the title menus use UI Text.
        options.gameInfo = new[] { Add<TextMeshProUGUI>("LanguageLabel") };
        return options;
    }

    [Fact]
    public void OptionsButtonsSetResolutionAndQualityAndReturnToTitle()
    {
        var options = OptionsMenu();
        // The five buttons are bound to No1, No17, No18, No23 and No24. The fact pins only what
        // these do: 3840x2160 and 640x480 full screen, quality 5 and 0, and loading Title.
        options.startButton = Button("3840x2160", options.No1);
        var low = Button("640x480", options.No17);
        var best = Button("Quality 5", options.No18);
        var worst = Button("Quality 0", options.No23);
        var back = Button("Back", options.No24);
        Host.Step();

        options.startButton.Press();
        // Screen and quality values are read back right after each press, so the changes must
        // apply without waiting a frame.
        Assert.Equal((3840, 2160, true), (Screen.width, Screen.height, Screen.fullScreen));
        low.Press();
        Assert.Equal((640, 480, true), (Screen.width, Screen.height, Screen.fullScreen));
        best.Press();
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        worst.Press();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // Each of the four settings presses plays the click clip once, and Back is pressed only
        // after this count.
        Assert.Equal(4, AudioSource.Played.Count(c => c == options.buttonSound));

        // Back loads Title within one frame.
        back.Press();
        Host.Step();
        Assert.Equal(new[] { "Title" }, SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OptionsLanguageSwitchesItsLabel()
    {
        var options = OptionsMenu();
        var language = Button("Language", options.Language);
        options.startButton = language;
        OptionSetting2.language = true;
        Host.Step();
        Assert.Equal("LANGUAGE", options.gameInfo[0].text);

        // One press flips the static flag to false, and the label turns Japanese by the next
        // frame.
        language.Press();
        Host.Step();
        Assert.False(OptionSetting2.language);
        Assert.Equal("言語", options.gameInfo[0].text);
    }

    [Fact]
    public void TogglePanelShowsAndHidesItsPanel()
    {
        var toggle = Add<TogglePanel>("Toggle");
        var panel = Hidden("DropDownPanel");
        // dropDownPanelObj is a non-public instance field, so it is set through reflection; the
        // panel starts hidden.
        typeof(TogglePanel).GetField("dropDownPanelObj", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(toggle, panel);
        // gameMenuController gets an object carrying BrivivikMenuController.GameMenuController and
        // currentButton gets the button itself, as the scene wires them.
        toggle.gameMenuController = Make("GameMenu", typeof(BrivivikMenuController.GameMenuController));
        var button = Button("Resolution", toggle.Button_ToggleDropDownPanel);
        toggle.currentButton = button;
        Host.Step();

        // Successive presses alternate the panel between shown and hidden, with no frame needed in
        // between.
        button.Press();
        Assert.True(panel.activeSelf);
        button.Press();
        Assert.False(panel.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SkyboxChangerSetsTheSkyboxChosenInTheDropdown()
    {
        // The Dropdown and the SkyboxChanger share one object, as in the scene.
        var go = Make("SkyboxDropdown", typeof(Dropdown));
        var changer = go.AddComponent<SkyboxChanger>();
        changer.Skyboxes = new[] { new Material(), new Material(), new Material() };
        var dropdown = go.GetComponent<Dropdown>();
        // The listener drops the index and calls ChangeSkybox with no argument, so the changer
        // must read the selection itself.
        dropdown.onValueChanged.AddListener(_ => changer.ChangeSkybox());
        Host.Step();

        // Setting value fires onValueChanged at once, and index 2 must pick the third material by
        // identity.
        dropdown.value = 2;
        Assert.Same(changer.Skyboxes[2], RenderSettings.skybox);
    }

    // ----- J6 Ending -----

    static Ending EndingScene()
    {
        var ending = Menu<Ending>("Ending");
        ending.buttonSound = new AudioClip();
        // endText starts hidden and finishText starts active, with index 0 English and index 1
        // Japanese. The first frame must hide both finish texts and show one end text.
        ending.endText = new[] { Hidden("EndTextEnglish"), Hidden("EndTextJapanese") };
        ending.finishText = new[] { new GameObject("FinishEnglish"), new GameObject("FinishJapanese") };
        return ending;
    }

    [Fact]
    public void EndingShowsEnglishTextsAndAnyKeyReturnsToTitleTwoSecondsLater()
    {
        var ending = EndingScene();
        // Ending chooses its English or Japanese objects by the options menu's static flag.
        OptionSetting2.language = true;
        Host.Step();
        Assert.Equal(new[] { true, false }, ending.endText.Select(t => t.activeSelf));
        Assert.Equal(new[] { false, false }, ending.finishText.Select(t => t.activeSelf));

        ending.Finish(); // as the ending's timeline calls it
        Assert.Equal(new[] { true, false }, ending.finishText.Select(t => t.activeSelf));

        // Space stands for any key. The frame that follows must play the click and begin a
        // two-second wait before Title.
        Input.Press(KeyCode.Space);
        Host.Step();
        Assert.Contains(ending.buttonSound, AudioSource.Played);
        // 1.9 s and then 0.2 s bracket the two-second delay.
        Host.Run(1.9f);
        Assert.Empty(SceneManager.Loaded);
        Host.Run(0.2f);
        Assert.Equal(new[] { "Title" }, SceneManager.Loaded);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EndingInJapaneseShowsTheSecondTexts()
    {
        var ending = EndingScene();
        OptionSetting2.language = false;
        Host.Step();
        // With the flag false, only the objects at index 1 are active, both before and after
        // Finish.
        ending.Finish();

        Assert.Equal(new[] { false, true }, ending.endText.Select(t => t.activeSelf));
        Assert.Equal(new[] { false, true }, ending.finishText.Select(t => t.activeSelf));
    }
}
