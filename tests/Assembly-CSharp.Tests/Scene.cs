using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world, as a new process would.</summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest() => Host.Reset();
    public void Dispose() => Host.Reset();

    /// <summary>A scene object with the given components, as the scene file would hold it.</summary>
    protected static GameObject Make(string name, params Type[] components) => new GameObject(name, components);

    protected static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>The scene's "GameManager" object, for a new game.</summary>
    protected static GameManager Hub()
    {
        Title.modeSelect = 0;
        Mode.modeSelect = 0;
        return Add<GameManager>("GameManager");
    }

    /// <summary>A plain "Player"-tagged body, for scripts that only look for the player.</summary>
    protected static GameObject Player(Vector3 at)
    {
        var p = Make("Player", typeof(CapsuleCollider));
        p.tag = "Player";
        p.transform.position = at;
        return p;
    }
}
