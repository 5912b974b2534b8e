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

    static void Main()
    {
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
        Build("Logo");
        RunUntilScene("Title", 7f);
        Console.WriteLine($"Logo: cursor visible {Cursor.visible}");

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
        Console.WriteLine($"Scenes: Logo -> {string.Join(" -> ", SceneManager.Loaded)}");
        if (Host.Errors.Count > 0) Environment.Exit(1);
    }

    static void RunUntilScene(string name, float seconds)
    {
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
        buttons.Clear();
        switch (scene)
        {
            case "Logo": new GameObject("Logo").AddComponent<Logo>(); break;
            case "Title": BuildTitle(); break;
            case "Options": BuildOptions(); break;
        }
    }

    static Button MakeButton(string name, UnityEngine.Events.UnityAction onClick)
    {
        var button = new GameObject(name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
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
        options.startButton = MakeButton("1280x720", options.No11);
        MakeButton("Quality 3", options.No20);
        MakeButton("Back", options.No24);
    }
}
