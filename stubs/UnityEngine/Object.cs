// Plain stand-in for the Unity engine: Object with Unity's null rules, Destroy, Instantiate and the Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Only four flags are declared in this stub. Unity's HideFlags also has DontSaveInBuild,
    /// DontUnloadUnusedAsset, DontSave and HideAndDontSave, so code that uses those will not build
    /// against it.
    /// </summary>
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8 }

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags;

        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Loop.ScheduleDestroy(obj, t);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Transform t) t.gameObject.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go) go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.Live())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Instantiate(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
            => Cloning.Clone(original, go =>
            {
                if (parent) go.transform.SetParent(parent, false);
                go.transform.position = position;
                go.transform.rotation = rotation;
            });
        public static Object Instantiate(Object original) => Cloning.Clone(original, null);
    }

    // Copies a GameObject tree (or a ScriptableObject) as Instantiate does.
    static class Cloning
    {
        internal static GameObject RootOf(Object o) => o is GameObject g ? g : (o as Component)?.gameObject;

        internal static Object Clone(Object original, Action<GameObject> place)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Create(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>(), false);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = RootOf(original);
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map, !(c is MonoBehaviour));
            place?.Invoke(root);
            root.activeSelfValue = source.activeSelf;
            root.Activated();
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.layer = source.layer;
            go.tag = source.tag;
            go.activeSelfValue = parent == null ? false : source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent) go.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Create(c.GetType());
                map[c] = copy;
                go.Attach(copy);
            }
            foreach (Transform child in source.transform.children.ToArray())
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Engine components copy all their state of a type Unity serializes; scripts copy their serialized fields.
        // Behaviour.enabled is copied too; the engine's own bookkeeping (Component, MonoBehaviour) is not.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool engine)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine ? !f.IsInitOnly && Serialization.CanSerialize(f.FieldType) : Serialization.IsSerialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 8) return value;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (Serialization.IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType && !(value is Delegate))
            {
                object copy = Create(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }

    // Unity's serialization rules: which fields it keeps, and the empty values a new script gets.
    static class Serialization
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>
        /// Nested containers pass this test, because an array or List element is checked by the
        /// same rule. So a List&lt;int[]&gt; field counts as serialized here and a clone copies it.
        /// Unity does not serialize nested arrays or lists, so an instantiated copy there leaves
        /// such a field at its default.
        /// </summary>
        internal static bool CanSerialize(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (IsList(t)) return CanSerialize(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine")
                || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
        }

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 4) return;
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (IsList(ft)) value = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft))
                    {
                        value = Cloning.Create(ft);
                        FillDefaults(value, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
            }
        }
    }
}
