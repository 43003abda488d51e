// Plain stand-in for the Unity engine: scenes that the host registers with code that builds them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        internal static readonly SceneData Prefabs = new SceneData { name = "(prefabs)" };
        internal string name;
        internal bool isLoaded, building;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded;
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return GameObject.all.Where(g => !g.destroyed && g.sceneData == d && g.transform.parent is null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Empty in this stub, whereas Unity's AsyncOperation reports isDone and progress and takes a
    /// completed callback; here the work waits for the host to process the queue.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<(string name, bool load)> queued = new List<(string, bool)>();
        static SceneData active, building;
        internal static SceneData DontDestroyScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager() => Reset();

        internal static SceneData SceneForNewObjects => building ?? active;

        internal static void Reset()
        {
            builders.Clear();
            scenes.Clear();
            queued.Clear();
            building = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            active = new SceneData { name = "Untitled", isLoaded = true };
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            scenes.Add(active);
        }

        public static Scene GetActiveScene() => new Scene(active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene.data;
            return true;
        }
        public static Scene GetSceneByName(string name)
            => new Scene(scenes.LastOrDefault(s => s.name == name && s.isLoaded) ?? scenes.LastOrDefault(s => s.name == name));

        /// <summary>
        /// The mode is ignored: every load keeps the scenes already loaded and sceneLoaded always
        /// reports Additive, whereas Unity with Single unloads the other scenes first.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            queued.Add((sceneName, true));
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            queued.Add((sceneName, false));
            return new AsyncOperation();
        }

        // Loads and unloads asked for since the last frame happen at the start of the next one.
        internal static void ProcessQueued()
        {
            var work = queued.ToList();
            queued.Clear();
            foreach (var (name, load) in work)
            {
                if (load) Load(name);
                else Unload(name);
            }
        }

        static void Load(string name)
        {
            var data = new SceneData { name = name, building = true };
            scenes.Add(data);
            building = data;
            try { builders[name](); }
            finally { building = null; }
            data.building = false;
            data.isLoaded = true;
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.sceneData == data && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb) mb.Wake();
            sceneLoaded?.Invoke(new Scene(data), LoadSceneMode.Additive);
        }

        static void Unload(string name)
        {
            SceneData data = scenes.LastOrDefault(s => s.name == name && s.isLoaded);
            if (data == null) return;
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.sceneData == data && go.transform.parent is null) go.DestroyTree();
            data.isLoaded = false;
            if (active == data) active = scenes.LastOrDefault(s => s.isLoaded) ?? active;
            sceneUnloaded?.Invoke(new Scene(data));
        }
    }
}
