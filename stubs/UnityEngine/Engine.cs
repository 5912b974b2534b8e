// Stand-in for Unity's engine services the game's scripts call: Time, Input (pressed by the host),
// PlayerPrefs (kept for the process), Debug (to stdout), Application, Screen, QualitySettings,
// RenderSettings and Cursor (recorded), Animator (parameters and the state last played), audio
// (what played is recorded), and plain renderer, camera, light, mesh and material objects.
// There are no clips, so an animator state's length is 1 s.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static void Advance(float dt)
        {
            deltaTime = dt;
            // fixedDeltaTime follows each frame's dt here and overwrites any value a script set;
            // Unity keeps it as a fixed setting, 0.02 s by default, apart from frame time.
            fixedDeltaTime = deltaTime;
            time += deltaTime;
        }
        internal static void Reset()
        {
            time = deltaTime = 0;
        }
    }

    public enum KeyCode
    {
        Space, Alpha1, Alpha2, Joystick1Button0, Joystick1Button1, Joystick1Button3, Joystick1Button4,
        Joystick1Button5, Joystick1Button8, Joystick1Button9,
    }

    /// <summary>Input as the scripts read it; Press/Hold/Release/SetAxis are the host's side.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Host: the key goes down for the next frame and is released after it.</summary>
        public static void Press(KeyCode key) { down.Add(key); }
        /// <summary>Host: the key goes down and stays held until Release.</summary>
        public static void Hold(KeyCode key) { down.Add(key); held.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); }
        /// <summary>Host: an axis ("Horizontal", "Vertical", "LTRT", ...) keeps this value.</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void EndFrame() => down.Clear();
        internal static void ReleaseAll()
        {
            held.Clear();
            down.Clear();
            axes.Clear();
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> store = new Dictionary<string, object>();
        public static bool HasKey(string key) => store.ContainsKey(key);
        public static void DeleteAll() => store.Clear();
        /// <summary>
        /// Nothing is written, because the store is an in-memory dictionary that lasts only for the
        /// process and Host.Reset clears; Unity's Save writes PlayerPrefs to disk.
        /// </summary>
        public static void Save() { }
        public static void SetInt(string key, int value) => store[key] = value;
        public static void SetFloat(string key, float value) => store[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
            Host.Errors.Add(message?.ToString());
        }
        public static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + e);
            Host.Errors.Add(e.ToString());
        }
    }

    public static class Application
    {
        /// <summary>Recorded: whether a script asked the application to quit.</summary>
        public static bool QuitRequested { get; private set; }
        public static void Quit()
        {
            // Only the request is recorded and play goes on; Unity's Quit shuts the player down,
            // though it is ignored in the Editor.
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }
        internal static void Reset() => QuitRequested = false;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
        internal static void Reset()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }

    public class RuntimeAnimatorController : Object { }
    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            props = new Dictionary<string, object>(source.props);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string prop, Color value) => props[prop] = value;
        public Color GetColor(string prop) => props.TryGetValue(prop, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string prop, float value) => props[prop] = value;
        public float GetFloat(string prop) => props.TryGetValue(prop, out var v) && v is float f ? f : 0f;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }
        // Nothing reads a mesh's bounds or normals: these do nothing.
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        Mesh assigned;
        /// <summary>As in Unity, reading mesh with none assigned makes and assigns a new empty one.</summary>
        public Mesh mesh { get => assigned ??= new Mesh(); set => assigned = value; }
        public Mesh sharedMesh { get => assigned; set => assigned = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool instanced;
        /// <summary>As in Unity, the renderer's own copy of its material.</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
                instanced = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled);
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class AudioListener : Behaviour { }

    public class Terrain : Behaviour
    {
        /// <summary>Height of the ground at the terrain's origin; a flat terrain.</summary>
        public float SampleHeight(Vector3 worldPosition) => transform.position.y;
        public static Terrain activeTerrain => Object.FindObjectOfType<Terrain>();
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Recorded: every clip played through any AudioSource, in order.</summary>
        public static readonly List<AudioClip> Played = new List<AudioClip>();
        public AudioClip clip;
        public float pitch = 1f;
        public void Play() => Played.Add(clip);
        public void PlayOneShot(AudioClip c) => Played.Add(c);
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) => Played.Add(c);
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) => Played.Add(c);
    }

    public enum HumanBodyBones { Head }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float length { get; internal set; }
        public bool IsName(string name) => state == name || (state != null && state.EndsWith("." + name));
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, string> states = new Dictionary<int, string>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        /// <summary>
        /// A trigger stays set here because nothing consumes it; Unity's Animator resets a trigger
        /// when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once; Unity moves the
        /// parameter toward the value over the damping time.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => parameters[name] = value;

        /// <summary>
        /// The state becomes current at once and normalizedTime is ignored; a layer of -1 is stored
        /// as layer 0, whereas Unity takes -1 to mean the first state of that name on any layer.
        /// </summary>
        public void Play(string stateName, int layer = 0, float normalizedTime = 0f) => states[Math.Max(layer, 0)] = stateName;
        /// <summary>
        /// There is no blend: the state switches at once, so IsInTransition always gives false,
        /// whereas Unity fades over duration.
        /// </summary>
        public void CrossFade(string stateName, float duration, int layer = 0, float normalizedTime = 0f) => Play(stateName, layer);

        /// <summary>Stand-in: the state last played on the layer.</summary>
        public string CurrentState(int layer = 0) => states.TryGetValue(layer, out var s) ? s : null;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { state = CurrentState(layer), length = 1f };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) =>
            new[] { new AnimatorClipInfo { clip = new AnimationClip { name = CurrentState(layer) ?? "" } } };
        public bool IsInTransition(int layer) => false;
        /// <summary>
        /// This always gives null here; Unity returns the bone's Transform on a humanoid rig.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones bone) => null;
    }
}
