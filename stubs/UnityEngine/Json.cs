// Plain stand-in for the Unity engine: JsonUtility by Unity's serialization rules (the JSON work is Newtonsoft.Json's) and ISerializationCallbackReceiver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityJsonContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
        });

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                serializer.Serialize(writer, obj);
            return text.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object o = FromJson(json, typeof(T));
            return o == null ? default : (T)o;
        }

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                using var reader = new JsonTextReader(new StringReader(json));
                return serializer.Deserialize(reader, type);
            }
            catch (JsonReaderException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    // Unity's rules (Serialization.IsSerialized, base class first), of a type JSON can hold; no properties;
    // objects made without a constructor.
    sealed class UnityJsonContractResolver : DefaultContractResolver
    {
        public UnityJsonContractResolver() { IgnoreSerializableInterface = true; }

        protected override JsonContract CreateContract(Type t)
        {
            if (!t.IsPrimitive && !t.IsEnum && t != typeof(string) && !t.IsArray && !Serialization.IsList(t)
                && t != typeof(object) && !t.IsAbstract && !(t.Namespace ?? "").StartsWith("System"))
                return CreateObjectContract(t);
            return base.CreateContract(t);
        }

        protected override JsonObjectContract CreateObjectContract(Type t)
        {
            JsonObjectContract c = base.CreateObjectContract(t);
            c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
            c.DefaultCreatorNonPublic = false;
            c.OverrideCreator = null;
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(t))
            {
                c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
            }
            return c;
        }

        protected override List<MemberInfo> GetSerializableMembers(Type t)
        {
            var chain = new List<Type>();
            for (Type b = t; b != null && b != typeof(object) && !(b.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(b)); b = b.BaseType)
                chain.Insert(0, b);
            var members = new List<MemberInfo>();
            var names = new HashSet<string>();
            foreach (Type b in chain)
                foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialization.IsSerialized(f) && IsSerializable(f.FieldType, false) && names.Add(f.Name))
                        members.Add(f);
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.PropertyName = member.Name;
            p.Readable = true;
            p.Writable = true;
            p.Ignored = false;
            p.ShouldSerialize = null;
            p.GetIsSpecified = null;
            p.SetIsSpecified = null;
            p.ValueProvider = new EmptyForNull(p.ValueProvider, ((FieldInfo)member).FieldType);
            return p;
        }

        static bool IsSerializable(Type t, bool isElement)
        {
            if ((t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr)) || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return !isElement && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), true);
            if (Serialization.IsList(t)) return !isElement && IsSerializable(t.GetGenericArguments()[0], true);
            // A field that holds a UnityEngine.Object is dropped from the JSON in this stub, while
            // Unity writes such a reference as an object holding its instanceID.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsAbstract || t.IsInterface || t.IsPointer || t.IsByRef || t.IsGenericTypeDefinition) return false;
            if ((t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Unity writes a null string as "" and a null array or list as [].
        sealed class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public EmptyForNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

            public object GetValue(object target)
            {
                object v = inner.GetValue(target);
                if (v != null) return v;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (Serialization.IsList(type)) return Activator.CreateInstance(type);
                // A null field of a serializable class type comes out as JSON null in this stub;
                // Unity has no null for such fields and writes an object holding their default
                // values instead.
                return null;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }
    }
}
