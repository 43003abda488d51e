// Plain stand-in for the Unity engine: the player loop (frames, Invoke, coroutines, destroys), Time and the host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool done; }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    static class Loop
    {
        public const float FrameTime = 0.02f;

        internal sealed class Routine
        {
            internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal Coroutine handle = new Coroutine();
            internal Func<bool> waitsFor;
            internal int frame;
        }

        sealed class Pending
        {
            internal MonoBehaviour target;
            internal string method;
            internal double due;
            internal float repeat;
        }

        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        // Time.time is read from this double clock, so a frame stays 0.02 s however long the run.
        internal static double clock;

        internal static void ScheduleDestroy(Object obj, float delay) => destroys.Add((obj, clock + delay));

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
            => invokes.Add(new Pending { target = target, method = method, due = clock + delay, repeat = repeat });
        internal static void CancelInvokes(MonoBehaviour target, string method)
            => invokes.RemoveAll(p => p.target == target && (method == null || p.method == method));

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine();
            r.stack.Push(body);
            owner.routines.Add(r);
            Advance(owner, r);
            return r.handle;
        }

        // Runs a coroutine up to its next wait; ends it when its body is done.
        static void Advance(MonoBehaviour owner, Routine r)
        {
            r.frame = Time.frameCount;
            while (r.stack.Count > 0)
            {
                if (!owner.routines.Contains(r)) return;
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); r.stack.Clear(); break; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                double start = clock;
                r.waitsFor = y switch
                {
                    WaitForSeconds w => () => clock >= start + w.seconds - 1e-5f,
                    WaitUntil u => u.predicate,
                    Coroutine c => () => c.done,
                    _ => null,
                };
                return;
            }
            r.handle.done = true;
            owner.routines.Remove(r);
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool running)
        {
            foreach (GameObject go in GameObject.Live())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed && (!running || (mb.enabled && go.activeInHierarchy)))
                        yield return mb;
        }

        static void Starts()
        {
            foreach (MonoBehaviour mb in Behaviours(true).ToList())
                if (!mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in Behaviours(true).ToList())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Messages.Call(mb, message);
        }

        internal static void Frame()
        {
            Time.frameCount++;
            // Every frame here advances by exactly 0.02 s times timeScale and runs FixedUpdate
            // once, before Update; in Unity the frame time varies and FixedUpdate runs as many
            // times as the fixed step fits into the frame, which may be zero or several.
            Time.deltaTime = FrameTime * Time.timeScale;
            clock += Time.deltaTime;
            Time.time = (float)clock;
            SceneManager.ProcessQueued();
            Starts();
            Send("FixedUpdate");
            Physics2D.Step(Time.deltaTime);
            Starts();
            Send("Update");
            foreach (Pending p in invokes.Where(p => p.due <= clock + 1e-5f).OrderBy(p => p.due).ToList())
            {
                if (!invokes.Contains(p)) continue;
                if (p.repeat > 0) p.due += p.repeat; else invokes.Remove(p);
                if (p.target) Messages.Call(p.target, p.method);
                else invokes.Remove(p);
            }
            foreach (MonoBehaviour mb in Behaviours(false).ToList())
                foreach (Routine r in mb.routines.ToList())
                    if (r.frame != Time.frameCount && mb.gameObject.activeInHierarchy && (r.waitsFor == null || r.waitsFor()))
                        Advance(mb, r);
            Send("LateUpdate");
            GUI.drawn.Clear();
            Send("OnGUI");
            foreach (var d in destroys.Where(d => d.due <= clock + 1e-5f).ToList())
            {
                destroys.Remove(d);
                Object.DestroyNow(d.obj);
            }
        }

        internal static void Clear()
        {
            invokes.Clear();
            destroys.Clear();
        }
    }

    /// <summary>What Unity's player and editor do, for the example and the tests.</summary>
    public static class Host
    {
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Loop.Frame();
        }

        public static void Run(float seconds) => Step(Mathf.CeilToInt(seconds / Loop.FrameTime - 1e-4f));

        /// <summary>Removes every object, scene, prefab, resource and input state; time keeps running.</summary>
        public static void Reset()
        {
            Physics2D.Reset();
            foreach (GameObject go in GameObject.all.ToArray()) go.DestroyTree();
            GameObject.all.Clear();
            Loop.Clear();
            SceneManager.Reset();
            Resources.assets.Clear();
            Input.Reset();
            Time.timeScale = 1;
        }

        public static void Press(KeyCode key) => Input.Set(key, true);
        public static void Release(KeyCode key) => Input.Set(key, false);
        public static void MoveMouse(Vector3 screenPosition) => Input.mousePositionValue = screenPosition;

        public static void RegisterScene(string name, Action build) => SceneManager.builders[name] = build;

        /// <summary>Turns the object (and its children) into a prefab: outside every scene, no messages, never found.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.MoveToScene(SceneData.Prefabs);
            return go;
        }

        public static void AddResource(string path, Object asset) => Resources.assets[path] = asset;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>(), upFrame = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static Vector3 mousePositionValue;

        internal static void Set(KeyCode key, bool down)
        {
            if (down == held.Contains(key)) return;
            if (down) { held.Add(key); downFrame[key] = Time.frameCount + 1; }
            else { held.Remove(key); upFrame[key] = Time.frameCount + 1; }
        }

        internal static void Reset()
        {
            held.Clear();
            downFrame.Clear();
            upFrame.Clear();
            mousePositionValue = Vector3.zero;
        }

        public static Vector3 mousePosition => mousePositionValue;
        public static bool anyKeyDown => downFrame.Values.Contains(Time.frameCount);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => downFrame.TryGetValue(key, out int f) && f == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => upFrame.TryGetValue(key, out int f) && f == Time.frameCount;
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        /// <summary>
        /// Names are matched to the enum names with spaces removed and case ignored, so "left
        /// shift" and "mouse 0" work, but Unity's "up", "down", "left", "right" and "[1]" throw
        /// here, and a digit string such as "1" gives the number 1 rather than Alpha1 as in Unity.
        /// </summary>
        static KeyCode Parse(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);
    }
}
