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
}
