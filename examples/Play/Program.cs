// The start: does the engine's part and no more. It builds each scene's objects in code (as the
// scene files would hold them) when the scene loads, runs frames, presses buttons, and prints what
// the game does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    // The buttons of the scene last built, by name.
    static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    static TMPro.TextMeshProUGUI optionsLabel;
    /// <summary>
    /// Filled by BuildMain and read by PlayNewGame. The camera is the ThirdPersonCamera that
    /// Scenes.Player puts on the free camera (mainCamera2).
    /// </summary>
    static (GameManager manager, PlayerAction player, ThirdPersonCameraWithLockOn.ThirdPersonCamera camera, EnemySpawn3 spawner) main;

    static void Main()
    {
        // Every later LoadScene rebuilds that scene's objects through this handler. The first
        // scene, Logo, is built by hand on the next line.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        Build("Logo");
        // RunUntilScene throws unless the Logo component moves on to Title within 7 seconds.
        RunUntilScene("Title", 7f);
        Console.WriteLine($"Logo: cursor visible {Cursor.visible}");

        // One frame lets the freshly built scene's components start before a button is pressed.
        Host.Step();
        Press("Options");
        RunUntilScene("Options", 1f);
        Host.Step();
        Press("1280x720");
        Press("Quality 3");
        Console.WriteLine($"Options: resolution {Screen.width}x{Screen.height}, quality {QualitySettings.GetQualityLevel()}, label {optionsLabel.text}");
        Press("Back");
        RunUntilScene("Title", 1f);

        Host.Step();
        Press("New Game");
        RunUntilScene("Main", 5f);
        PlayNewGame();

        // The game is started again: the title's Continue finds the save.
        SceneManager.LoadScene("Title");
        RunUntilScene("Title", 1f);
        Host.Step();
        Press("Continue");
        RunUntilScene("Main", 5f);
        Host.Step();
        // GameManager.Awake loads the PlayerPrefs save when Title.modeSelect or Mode.modeSelect is
        // 1. Otherwise it resets to level 1.
        Console.WriteLine($"Main (continued): level {GameManager.m_level}, attack {GameManager.totalAttackPoint}");
        Console.WriteLine($"Scenes: Logo -> {string.Join(" -> ", SceneManager.Loaded)}");
        // Errors gathered by Host during the whole run are printed, and the process ends with exit
        // code 1.
        if (Host.Errors.Count > 0)
        {
            Console.WriteLine(string.Join("\n", Host.Errors));
            Environment.Exit(1);
        }
    }

    /// <summary>
    /// A new game: the player opens the chest, locks on to a knight of the spawner and fights it
    /// to its death, then takes the heal pickup, which saves.
    /// </summary>
    static void PlayNewGame()
    {
        Host.Step();
        Console.WriteLine($"Main (new game): level {GameManager.m_level}, attack {GameManager.totalAttackPoint}, " +
            $"knights spawned {main.spawner.transform.childCount}");
        Input.SetAxis("Vertical", 1);
        // Walks forward until z reaches 6, past the chest trigger at z 5, for at most 2 seconds.
        // The 4 idle seconds after that give the chest time to act.
        Host.RunUntil(() => main.player.transform.position.z >= 6, 2f);
        Input.SetAxis("Vertical", 0);
        Host.Run(4f);
        Console.WriteLine($"Chest: sword taken, attack {GameManager.totalAttackPoint}");

        // Joystick1Button8 is the camera's default lockOnKey. After one frame its Update locks on
        // to the nearest Enemy within 50 units. With none in range, LockTarget returns null and
        // knight.name throws.
        Input.Press(KeyCode.Joystick1Button8);
        Host.Step();
        var knight = main.camera.LockTarget();
        Console.WriteLine($"Lock-on: {knight.name} ({main.camera.Camstate})");
        var health = knight.GetComponent<EnemyAI.EnemyHealth>();
        var hp = main.player.GetComponent<SimplePlayerHealth>();
        Input.SetAxis("Vertical", 1);
        // Stops after 100 swings or once the knight's health is 0. The vertical axis stays held so
        // the player keeps closing in.
        for (int swing = 0; swing < 100 && health.HealthReturn() > 0; swing++)
        {
            Input.Press(KeyCode.Joystick1Button0);
            Host.Step();
            main.player.BoxOn();   // the attack clip's events
            Host.Run(0.1f);
            main.player.BoxOff();
            main.player.AttackDelay();
            foreach (var k in main.spawner.GetComponentsInChildren<EnemyA4>()) k.DamageOff();   // the end of their hit clip
            Host.Run(0.3f);
            Console.WriteLine($"Swing {swing + 1}: knight HP {health.HealthReturn()} at {Vector3.Distance(knight.transform.position, main.player.transform.position):F1}, " +
                $"player HP {hp.PHealth()}, {main.manager.expText.text}, level {GameManager.m_level}");
        }
        Input.SetAxis("Vertical", 0);
        // Unity's overloaded == makes a destroyed knight compare equal to null, which ends the
        // wait.
        Host.RunUntil(() => knight == null, 10f);
        Host.Step();
        Console.WriteLine($"Knight {(knight == null ? "died and was removed" : "still stands")}; lock-on {main.camera.Camstate}");

        // A trigger sphere tagged Heal, 3 units ahead of the player along its facing, so walking
        // forward reaches it.
        var heal = new GameObject("Heal", typeof(SphereCollider));
        heal.tag = "Heal";
        heal.GetComponent<SphereCollider>().isTrigger = true;
        heal.transform.position = main.player.transform.position + main.player.transform.forward * 3;
        Input.SetAxis("Vertical", 1);
        Host.RunUntil(() => !heal.activeSelf, 2f);
        Input.SetAxis("Vertical", 0);
        // The "Attack" key is one that GameManager.Save writes, so its presence shows the pickup
        // saved.
        Console.WriteLine($"Heal: player HP {hp.PHealth()}, saved {PlayerPrefs.HasKey("Attack")}");
    }

    static void RunUntilScene(string name, float seconds)
    {
        // Host.RunUntil gives false when the time runs out before the condition holds. That is
        // turned into an exception so a stuck scene stops the run.
        if (!Host.RunUntil(() => SceneManager.GetActiveScene().name == name, seconds))
            throw new Exception($"scene {name} did not load");
    }

    static void Press(string name)
    {
        Console.WriteLine($"{SceneManager.GetActiveScene().name}: press {name}");
        buttons[name].Press();
    }

    static void Build(string scene)
    {
        // Without clearing, a button from the previous scene could still be found and pressed.
        buttons.Clear();
        // A scene name not listed here builds nothing and leaves no buttons.
        switch (scene)
        {
            case "Logo": new GameObject("Logo").AddComponent<Logo>(); break;
            case "Title": BuildTitle(); break;
            case "Options": BuildOptions(); break;
            case "Main": BuildMain(); break;
        }
    }

    static Button MakeButton(string name, UnityEngine.Events.UnityAction onClick)
    {
        var button = new GameObject(name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        // A second button with the same name replaces the first in the lookup.
        buttons[name] = button;
        return button;
    }

    static void BuildTitle()
    {
        var go = new GameObject("Title");
        go.AddComponent<AudioSource>();
        var title = go.AddComponent<Title>();
        title.button = new AudioClip { name = "button" };
        title.buttonSound = go.AddComponent<AudioSource>();
        // The New Game button is also the title's startButton, and buttons holds all four in
        // order.
        title.startButton = MakeButton("New Game", title.GameBegin);
        title.buttons = new[] { title.startButton.gameObject, MakeButton("Continue", title.Continue).gameObject,
            MakeButton("Options", title.ToOption).gameObject, MakeButton("Quit", title.GameEnd).gameObject };
    }

    static void BuildOptions()
    {
        var go = new GameObject("OptionSetting");
        go.AddComponent<AudioSource>();
        var options = go.AddComponent<OptionSetting2>();
        options.buttonSound = new AudioClip { name = "button" };
        optionsLabel = new GameObject("Language").AddComponent<TMPro.TextMeshProUGUI>();
        options.gameInfo = new[] { optionsLabel };
        // Each button calls the OptionSetting2 handler passed with it. Main then prints the
        // resolution, quality and label these presses produce.
        options.startButton = MakeButton("1280x720", options.No11);
        MakeButton("Quality 3", options.No20);
        MakeButton("Back", options.No24);
    }

    /// <summary>The field: the ground, the GameManager, the player, a chest and a knight spawner.</summary>
    static void BuildMain()
    {
        // The ground comes first because Scenes.Player takes the terrain.
        var terrain = Scenes.Ground();
        var manager = Scenes.GameManager();
        var player = Scenes.Player(Vector3.zero, terrain);

        // The name stays "Tresure", as the Tresure component spells it. The trigger sits at z 5 on
        // the player's forward path.
        var chest = new GameObject("Tresure", typeof(Animator), typeof(BoxCollider));
        chest.GetComponent<BoxCollider>().isTrigger = true;
        chest.transform.position = new Vector3(0, 0, 5);
        // Makes Sword0 to Sword20, 21 children of the chest.
        for (int i = 0; i < 21; i++) Scenes.Child(chest, "Sword" + i);
        chest.AddComponent<Tresure>().boxOpenSound = new AudioClip { name = "open" };

        var point = new GameObject("SpawnPoint");
        point.tag = "Dummy2";
        // The spawn point stands 30 units ahead, well inside the camera's 50-unit lock-on range
        // from the origin.
        point.transform.position = new Vector3(0, 0, 30);
        var spawner = new GameObject("KnightSpawner").AddComponent<EnemySpawn3>();
        spawner.enemyAngel = Scenes.Knight();
        main = (manager, player, player.mainCamera2.GetComponent<ThirdPersonCameraWithLockOn.ThirdPersonCamera>(), spawner);
    }
}
