using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world, as a new process would.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest()
    {
        Host.Reset();
        Title.modeSelect = 0;
        Mode.modeSelect = 0;
    }
    public void Dispose() => Host.Reset();

    /// <summary>A scene object with the given components, as the scene file would hold it.</summary>
    protected static GameObject Make(string name, params Type[] components) => new GameObject(name, components);

    protected static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>The scene's "GameManager" object alone, for scripts that only read it.</summary>
    protected static GameManager Hub() => Add<GameManager>("GameManager");

    /// <summary>
    /// "Main": the ground (its top at groundY), the GameManager and the player, with the enemies'
    /// damage-number anchor under the main camera. One frame is played, so the GameManager has
    /// started the game the title chose before anything spawns; the enemies roll their moves from
    /// one repeatable sequence.
    /// </summary>
    protected static PlayerAction BuildMain(Vector3 playerAt = default, float groundY = 0f)
    {
        UnityEngine.Random.InitState(1);
        var terrain = Scenes.Ground();
        terrain.transform.position = new Vector3(0, groundY, 0);
        Scenes.GameManager();
        var player = Scenes.Player(playerAt, terrain);
        Scenes.Child(player.mainCamera, "Cube");
        Host.Step();
        return player;
    }

    protected static GameManager Manager => GameObject.Find("GameManager").GetComponent<GameManager>();

    /// <summary>An object with the given tag (its name too) at a place: a spawn point, a waypoint, a target.</summary>
    internal static GameObject Marker(string tag, Vector3 at)
    {
        var go = new GameObject(tag) { tag = tag };
        go.transform.position = at;
        return go;
    }

    /// <summary>A plain "Player"-tagged body, for scripts that only look for the player.</summary>
    protected static GameObject Player(Vector3 at)
    {
        var p = Marker("Player", at);
        p.AddComponent<CapsuleCollider>();
        return p;
    }
}
