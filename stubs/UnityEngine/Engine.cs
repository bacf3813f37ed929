// Stand-in for Unity's player loop and scene system: the list of live objects, Awake/OnEnable/
// Start/Update/OnDestroy, coroutines, destroys at the end of the frame and scene loading by name
// (the host registers the builder that makes each scene). Also Time, Input, Screen, Application,
// Debug, Cursor and the small enums the game names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Raised once a frame after Update and coroutines (tweens run here).</summary>
        public static event Action tick;
        /// <summary>Makes the objects of the scene of that name (set by the host).</summary>
        public static Action<string> sceneBuilder;
        public static bool quitRequested;
        public const float frameTime = 1f / 60f;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static int _building;

        /// <summary>Objects made between BeginBuild and EndBuild are woken together at the end, as a loaded scene is.</summary>
        public static void BeginBuild() { _building++; }
        public static void EndBuild()
        {
            if (--_building > 0) return;
            foreach (GameObject go in sceneObjects.ToList()) WakeObject(go);
        }

        /// <summary>Takes an object and its children out of the scene: a prefab is never updated, hit or unloaded.</summary>
        public static T MakePrefab<T>(T obj) where T : Object
        {
            GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
            foreach (GameObject g in Hierarchy(go))
            {
                g.isPrefab = true;
                sceneObjects.Remove(g);
            }
            return obj;
        }

        /// <summary>All live objects of the scene (children included).</summary>
        public static IEnumerable<GameObject> objects { get { return sceneObjects.Where(g => !g.destroyed); } }

        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
        }

        internal static void Register(GameObject go)
        {
            List<GameObject> all = Hierarchy(go).ToList();
            sceneObjects.AddRange(all);
            if (_building == 0) foreach (GameObject g in all) WakeObject(g);
        }

        internal static bool IsLive(GameObject go)
        {
            return _building == 0 && !go.isPrefab && !go.destroyed && go.activeInHierarchy;
        }

        private static void WakeObject(GameObject go)
        {
            if (!IsLive(go)) return;
            foreach (Component c in go.components.ToList()) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || c.destroyed || !IsLive(c.gameObject)) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.isPrefab || go.destroyed || !sceneObjects.Contains(go)) return;
            foreach (GameObject g in Hierarchy(go))
            {
                if (g != go && !g.activeSelf) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active)
                    {
                        if (!mb.awoken) Awaken(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else if (mb.awoken)
                    {
                        if (mb.enabled) Call(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static object Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, args.Length);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                // When Awake returns an IEnumerator, it is started as a coroutine here, as Start
                // is. Unity does not do this, because Awake cannot be a coroutine there.
                if (result is IEnumerator routine && m.ReturnType == typeof(IEnumerator) && (method == "Start" || method == "Awake")) mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (_methods.TryGetValue((type, name + args), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (x.GetParameters().Length == args || (args == 1 && x.GetParameters().Length == 0)));
            _methods[(type, name + args)] = m;
            return m;
        }

        internal static void Send(GameObject go, string method, object value, bool children)
        {
            foreach (GameObject g in children ? Hierarchy(go).Where(x => x.activeInHierarchy) : new[] { go })
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (value == null) Call(mb, method); else Call(mb, method, value);
        }

        /// <summary>Runs a coroutine until it yields something that must wait.</summary>
        internal static void Step(MonoBehaviour owner, Coroutine co)
        {
            co.waiting = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waiting = y;
                break;
            }
            if (co.done) owner.coroutines.Remove(co);
        }

        private static bool Ready(object waiting)
        {
            switch (waiting)
            {
                case WaitForSeconds w: return (w.remaining -= Time.deltaTime) <= 1e-4f;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction ci: return !ci.keepWaiting;
                default: return true;
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return sceneObjects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }

        /// <summary>One frame: input, Start for new behaviours, Update, coroutines, tweens, scene loads, destroys.</summary>
        public static void Frame()
        {
            // Every frame moves deltaTime and time on by exactly frameTime (1/60 s), whatever real
            // time has passed. Unity measures the real length of each frame instead.
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            Time.frameCount++;
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine co in mb.coroutines.ToList())
                {
                    if (co.done) { mb.coroutines.Remove(co); continue; }
                    if (!mb.destroyed && Ready(co.waiting)) Step(mb, co);
                }
            }
            tick?.Invoke();
            foreach (AsyncOperation op in _loads.ToList())
            {
                if (op.allowSceneActivation && Time.frameCount > op.startFrame)
                {
                    _loads.Remove(op);
                    LoadNow(op.sceneName, op.mode);
                    op.isDone = true;
                    // progress stays 0 until the frame the load runs, then jumps to 1. In Unity,
                    // progress rises while loading and stops at 0.9 while allowSceneActivation is
                    // false.
                    op.progress = 1;
                }
            }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation { sceneName = name, mode = mode, startFrame = Time.frameCount };
            _loads.Add(op);
            return op;
        }

        /// <summary>Loads a scene at once: Single unloads every object not kept by DontDestroyOnLoad.</summary>
        public static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(go);
            SceneManager.activeScene = new Scene(name);
            BeginBuild();
            sceneBuilder?.Invoke(name);
            EndBuild();
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in Hierarchy(go).ToList())
                {
                    foreach (Component c in g.components.ToList()) DestroyComponent(c, false);
                    g.destroyed = true;
                    sceneObjects.Remove(g);
                }
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) DestroyComponent(c, true);
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool detach)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
                mb.coroutines.Clear();
            }
            c.destroyed = true;
            if (detach) c.gameObject.components.Remove(c);
        }
    }

    /// <summary>A yield instruction that keeps a coroutine waiting while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal LoadSceneMode mode;
        internal int startFrame;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The members here are numbered in order from 0. Unity's KeyCode uses fixed codes instead,
    /// such as 32 for Space and 323 for Mouse0, so cast values differ. Mouse0 + button still works
    /// because Mouse0, Mouse1 and Mouse2 are consecutive in both.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1, Mouse2
    }

    /// <summary>Pointer and keys as the host sets them; Down compares with the frame before.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _prev = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static void SetKey(KeyCode key, bool held) { if (held) _held.Add(key); else _held.Remove(key); }
        public static void SetMouseButton(int button, bool held) { SetKey(KeyCode.Mouse0 + button, held); }

        internal static void BeginFrame()
        {
            _down.Clear();
            foreach (KeyCode k in _held) if (!_prev.Contains(k)) _down.Add(k);
            _prev.Clear();
            _prev.UnionWith(_held);
        }

        public static bool GetKey(KeyCode key) { return _prev.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return _down.Contains(KeyCode.Mouse0 + button); }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed, settable list of four modes. Unity reports the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions = {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        private static Resolution _current = resolutions[2];

        public static int width { get { return _current.width; } }
        public static int height { get { return _current.height; } }
        public static Resolution currentResolution { get { return _current; } }
        public static bool fullScreen;
        public static int sleepTimeout;

        public static void SetResolution(int w, int h, bool full)
        {
            _current = new Resolution { width = w, height = h, refreshRate = _current.refreshRate };
            fullScreen = full;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Fixed relative folders that the game can overwrite. In Unity these paths are read-only
        /// and chosen by the platform.
        /// </summary>
        public static string streamingAssetsPath = "StreamingAssets";
        public static string persistentDataPath = ".";
        /// <summary>
        /// Only sets a flag for the host to read. Unity's Quit closes the running player.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        /// <summary>
        /// Only stores the mode, and nothing locks or hides a pointer. In Unity, setting lockState
        /// changes the system cursor.
        /// </summary>
        public static CursorLockMode lockState;
    }

    public enum PlayMode { StopSameLayer, StopAll }

    public static class Debug
    {
        /// <summary>Where log lines go (the host prints them).</summary>
        public static Action<string> output = Console.WriteLine;
        public static void Log(object message) { output(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { output("Warning: " + message); }
        public static void LogError(object message) { output("Error: " + message); }
        public static void LogException(Exception e) { output("Exception: " + e); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene = new Scene("");
        public static Scene GetActiveScene() { return activeScene; }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.QueueLoad(name, mode); }
    }
}
