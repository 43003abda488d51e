// Plain stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal SceneData sceneData;
        public int layer;
        /// <summary>
        /// Any tag string is accepted; Unity throws when a tag is assigned that is not defined in
        /// its tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            sceneData = SceneManager.SceneForNewObjects;
            all.Add(this);
            Attach(new Transform());
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(sceneData);
        internal bool IsPrefab => sceneData == SceneData.Prefabs;
        // Takes part in the game: not destroyed, not a prefab, in a loaded (or loading) scene.
        internal bool IsLive => !destroyed && sceneData != null && (sceneData.isLoaded || sceneData.building);
        internal static IEnumerable<GameObject> Live() => all.ToArray().Where(g => g.IsLive);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        // The components being added count as present for the ones they require.
        static readonly List<Type> adding = new List<Type>();

        public Component AddComponent(Type type)
        {
            adding.Add(type);
            try
            {
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (need != null && !adding.Any(need.IsAssignableFrom) && GetComponent(need) is null)
                            AddComponent(need);
            }
            finally { adding.RemoveAt(adding.Count - 1); }
            var c = (Component)Cloning.Create(type);
            if (c is MonoBehaviour) Serialization.FillDefaults(c);
            Attach(c);
            // OnValidate runs on every add here; in Unity it is an editor-only message that a
            // built player never sends.
            Messages.Call(c, "OnValidate");
            // Only Awake is sent; Unity also calls OnEnable right after Awake for an enabled
            // behaviour.
            if (c is MonoBehaviour mb && CanWake) mb.Wake();
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
        }

        bool CanWake => activeInHierarchy && sceneData != null && !sceneData.building && !IsPrefab;

        // Awakes the behaviours of this tree that are now active.
        internal void Activated()
        {
            if (!CanWake) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Wake();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Activated();
        }

        /// <summary>
        /// No OnEnable or OnDisable is sent here; Unity sends them to the enabled behaviours of the
        /// tree when it is activated or deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            if (value) Activated();
            else StopCoroutinesInTree();
        }

        void StopCoroutinesInTree()
        {
            foreach (Component c in components)
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            foreach (Transform child in transform.children) child.gameObject.StopCoroutinesInTree();
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }
        /// <summary>
        /// A message that no script receives is ignored silently; Unity's SendMessage, by default,
        /// logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Messages.Call(c, methodName, value);
        }

        public static GameObject Find(string name) => Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal void MoveToScene(SceneData data)
        {
            sceneData = data;
            foreach (Transform child in transform.children) child.gameObject.MoveToScene(data);
        }

        internal void RemoveComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Collider2D collider) Physics2D.EndContacts(x => ReferenceEquals(x, collider));
            if (c is MonoBehaviour mb) mb.Finish();
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            Physics2D.EndContacts(x => x.transform.IsChildOf(transform));
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Finish();
            foreach (Component c in components) c.destroyed = true;
            transform.SetParent(null, true);
            destroyed = true;
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;
        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef?.transform;
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it sends nothing; in Unity, changing enabled calls
        /// OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Loop.Routine> routines = new List<Loop.Routine>();

        internal void Wake()
        {
            if (awoken || destroyed) return;
            awoken = true;
            Messages.Call(this, "Awake");
        }

        internal void Finish()
        {
            StopAllCoroutines();
            CancelInvoke();
            if (awoken) Messages.Call(this, "OnDestroy");
        }

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => Loop.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Loop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Loop.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Loop.CancelInvokes(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartRoutine(this, routine);
        public void StopAllCoroutines() => routines.Clear();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Cloning.Create(type);
            so.name = "";
            Serialization.FillDefaults(so);
            Messages.Call(so, "OnValidate");
            return so;
        }
    }

    // Calls a script's message by name, private ones too, with or without its parameter.
    static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        // The overload that takes the argument when one is given, else the one without parameters.
        static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (cache.TryGetValue((type, name, withArg), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1)
                    .OrderBy(mi => mi.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
            return cache[(type, name, withArg)] = m;
        }

        internal static void Call(object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null);
            if (m == null) return;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.LogError(ex.InnerException);
            }
        }
    }
}
