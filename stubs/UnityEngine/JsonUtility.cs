// Stand-in for UnityEngine.JsonUtility, handed on to Newtonsoft.Json with Unity's rules: public fields and
// [SerializeField] fields of [Serializable] classes and structs, no properties or dictionaries, enums as numbers,
// absent keys keep their defaults, FromJsonOverwrite fills an existing object.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityFields : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type type)
            {
                var list = new System.Collections.Generic.List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (Serialized(f)) list.Insert(0, f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Dictionaries are not serialised by Unity; treat them as plain objects with no fields.
                if (typeof(IDictionary).IsAssignableFrom(objectType)) return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.Name.Contains("<")) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            Type t = f.FieldType;
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) t = t.GetGenericArguments()[0];
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            // In this stub, a list or array whose elements are Lists passes, since List is marked
            // serializable. Unity's serializer does not handle nested collections.
            return t.IsSerializable && !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Error = (s, e) => { if (e.ErrorContext.Member != null && e.CurrentObject is Object) e.ErrorContext.Handled = true; },
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // In this stub, a top-level array or plain value is parsed too. Unity's FromJson
            // throws unless the JSON represents an object.
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
    }
}
