// Stand-in for the Unity player loop. Host is the one stand-in-only entry: the example and the
// tests call Host.Step/Run to play frames (Awake, OnEnable/OnDisable, Start, FixedUpdate, physics
// messages, Invoke, Update, coroutines, LateUpdate, end-of-frame Destroy and scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal string Method;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal float WaitUntil;
        internal Coroutine WaitFor;
        internal bool Done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return cache[(type, name)] = m;
        }

        /// <summary>Calls the method by name if the component has it; returns whether it did.</summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name);
            if (m == null) return false;
            object result;
            try
            {
                var ps = m.GetParameters();
                result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            // Any called message that returns an IEnumerator starts a coroutine here, Update and
            // LateUpdate included; Unity runs only some messages, such as Start, as coroutines and
            // rejects Update as one.
            if (result is IEnumerator routine && c is MonoBehaviour mb) Host.StartCoroutine(mb, routine);
            return true;
        }

        internal static void Send(GameObject go, string name, object arg, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in go.components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList())
                any |= Call(c, name, arg);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {name} has no receiver!");
        }
    }

    public static class Host
    {
        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();

        /// <summary>Errors and exceptions logged while scripts ran (Unity logs them and goes on).</summary>
        public static readonly List<string> Errors = new List<string>();

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed && !g.isAsset).ToList();

        /// <summary>Makes a GameObject a prefab: an asset that is not in the scene and is only cloned.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isAsset = true;
            RefreshActive(go);
            return go;
        }

        /// <summary>Clears the whole world, pending calls, input and time: a fresh process.</summary>
        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Errors.Clear();
            Time.Reset();
            Input.ReleaseAll();
            PlayerPrefs.DeleteAll();
            Physics.Reset();
            Application.Reset();
            Cursor.Reset();
            AudioSource.Played.Clear();
            RenderSettings.skybox = null;
            UnityEngine.EventSystems.EventSystem.selected = null;
            UnityEngine.SceneManagement.SceneManager.Reset();
        }

        // ----- lifecycle -----

        // Objects built by the host between frames (as a scene is loaded) wake at the next frame, after
        // the host has filled their fields; during a frame, and in Instantiate, they wake at once.
        static bool inFrame;
        internal static bool forceWake;
        static bool Live => inFrame || forceWake;

        internal static void ComponentAdded(Component c)
        {
            if (Live && c is MonoBehaviour mb && c.gameObject.activeInHierarchy && c.gameObject.wasActive)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
                if (mb.enabled && !mb.destroyed) Messages.Call(mb, "OnEnable");
            }
        }

        internal static void RefreshActive(GameObject go)
        {
            if (!Live) return;
            bool now = go.activeInHierarchy;
            if (now != go.wasActive)
            {
                go.wasActive = now;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed) continue;
                    if (now)
                    {
                        if (!mb.awoken && go.activeInHierarchy)
                        {
                            mb.awoken = true;
                            Messages.Call(mb, "Awake");
                        }
                        if (mb.enabled && go.activeInHierarchy) Messages.Call(mb, "OnEnable");
                    }
                    else if (mb.awoken)
                    {
                        if (mb.enabled) Messages.Call(mb, "OnDisable");
                        StopCoroutines(mb, c => true);
                    }
                }
            }
            foreach (var child in go.transform.children.ToList()) RefreshActive(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (Live && b is MonoBehaviour mb && b.gameObject != null && b.gameObject.activeInHierarchy && mb.awoken)
                Messages.Call(mb, b.enabled ? "OnEnable" : "OnDisable");
        }

        static IEnumerable<MonoBehaviour> ActiveBehaviours() =>
            LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => !b.destroyed && b.enabled).ToList();

        static void Broadcast(string message)
        {
            foreach (var b in ActiveBehaviours())
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.started)
                    Messages.Call(b, message);
        }

        // ----- the loop -----

        /// <summary>Plays one frame of dt seconds.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            inFrame = true;
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null)) Wake(go);
            foreach (var b in ActiveBehaviours())
            {
                if (b.started || b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Messages.Call(b, "Start");
            }
            // FixedUpdate and one physics step run exactly once per Step, whatever dt is; Unity
            // runs them zero or more times per frame, once for each fixedDeltaTime of elapsed
            // time.
            Broadcast("FixedUpdate");
            Physics.Simulate(LiveObjects().Where(g => g.activeInHierarchy).ToList());
            RunInvokes();
            Broadcast("Update");
            foreach (var agent in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<UnityEngine.AI.NavMeshAgent>()).ToList())
                agent.Walk(Time.deltaTime);
            RunCoroutines();
            Broadcast("LateUpdate");
            Input.EndFrame();
            FlushDestroy(false);
            inFrame = false;
            UnityEngine.SceneManagement.SceneManager.EndFrame();
        }

        static void Wake(GameObject go)
        {
            if (go.destroyed) return;
            if (!go.wasActive) RefreshActive(go);
            else if (go.activeInHierarchy)
            {
                foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList())
                {
                    mb.awoken = true;
                    Messages.Call(mb, "Awake");
                    if (mb.enabled && !mb.destroyed) Messages.Call(mb, "OnEnable");
                }
                foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
            }
        }

        /// <summary>Plays frames of dt seconds for the given time.</summary>
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames; i++) Step(dt);
        }

        /// <summary>Plays frames until the condition holds or the time runs out; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < maxSeconds; t += dt)
            {
                if (condition()) return true;
                Step(dt);
            }
            return condition();
        }

        // ----- Invoke -----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) =>
            invokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + delay });

        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            invokes.Any(i => i.Owner == (object)owner && i.Method == method);

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.Time <= Time.time + 1e-5f).OrderBy(i => i.Time).ToList())
            {
                if (!invokes.Remove(inv) || inv.Owner.destroyed) continue;
                if (!Messages.Call(inv.Owner, inv.Method))
                    Debug.LogError($"Trying to Invoke method: {inv.Owner.GetType().Name}.{inv.Method} couldn't be called.");
            }
        }

        // ----- coroutines -----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner };
            co.Stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList())
            {
                co.Done = true;
                coroutines.Remove(co);
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.Done) continue;
                if (co.WaitFor != null && !co.WaitFor.Done) continue;
                if (co.WaitUntil > Time.time + 1e-5f) continue;
                Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            co.WaitFor = null;
            co.WaitUntil = 0;
            while (co.Stack.Count > 0 && !co.Done)
            {
                var top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.Stack.Clear();
                    break;
                }
                if (!more) { co.Stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.WaitUntil = Time.time + w.Seconds; return;
                    case Coroutine other: co.WaitFor = other; return;
                    case IEnumerator nested: co.Stack.Push(nested); continue;
                    // Any other yielded value, null among them, resumes the coroutine at the next
                    // frame's coroutine pass; Unity gives its other yield instructions, such as
                    // WaitForEndOfFrame and WaitForFixedUpdate, their own timing.
                    default: return;
                }
            }
            co.Done = true;
            coroutines.Remove(co);
        }

        // ----- Destroy -----

        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.time + delay));

        static void FlushDestroy(bool all)
        {
            foreach (var p in pendingDestroy.Where(p => all || p.time <= Time.time + 1e-5f).ToList())
            {
                pendingDestroy.Remove(p);
                if (!p.obj.destroyed) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToList()) DestroyComponent(c, active);
                go.destroyed = true;
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (active && mb.enabled && mb.awoken) Messages.Call(mb, "OnDisable");
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
                invokes.RemoveAll(i => i.Owner == (object)mb);
            }
            c.destroyed = true;
        }

        /// <summary>Unloads the scene's objects.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null))
                if (!go.destroyed) DestroyNow(go);
            pendingDestroy.RemoveAll(p => p.obj.destroyed);
        }
    }
}
