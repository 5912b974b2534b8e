// Stand-in for UnityEngine.SceneManagement: LoadScene unloads the scene's objects at the end of the
// frame, records the active scene and raises sceneLoaded, where the host builds the next scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static string active = "";
        static string pending;
        /// <summary>Recorded: every scene loaded, in order.</summary>
        public static readonly List<string> Loaded = new List<string>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void EndFrame()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Host.UnloadScene();
            active = name;
            Loaded.Add(name);
            Debug.Log($"Scene loaded: {name}");
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = "";
            pending = null;
            Loaded.Clear();
            sceneLoaded = null;
        }
    }
}
