// Stand-in for the Unity engine (JsonUtility) over Newtonsoft.Json: the fields Unity serializes (public, or
// [SerializeField]; no properties); after reading, empty strings, lists and [Serializable] objects replace nulls
// as Unity's serializer leaves none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, Formatting.None, settings);
        }

        /// <summary>
        /// Unity's FromJson rejects JSON that is not an object, such as an array or a bare number;
        /// Newtonsoft here reads those too.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            T o = JsonConvert.DeserializeObject<T>(json, settings);
            Fill(o, 0);
            return o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            Fill(objectToOverwrite, 0);
        }

        /// <summary>The fields Unity serializes, base class first; for JSON, references to engine objects are left out.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type, bool json)
        {
            if (type == null || type == typeof(object)) return Enumerable.Empty<FieldInfo>();
            // Unlike Unity, which skips Dictionary fields and fields of custom classes without
            // [Serializable], this filter keeps them, so Newtonsoft writes and reads them.
            return Fields(type.BaseType, json).Concat(type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                    && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !(f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1)
                    && !(json && typeof(Object).IsAssignableFrom(f.FieldType))));
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t != typeof(string);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static void Fill(object o, int depth)
        {
            if (o == null || depth > 7 || o.GetType().IsValueType) return;
            foreach (FieldInfo f in Fields(o.GetType(), true))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                        : IsList(t) || IsSerializableClass(t) ? Activator.CreateInstance(t) : null;
                    if (v != null) f.SetValue(o, v);
                }
                if (v is IList list) foreach (object e in list) Fill(e, depth + 1);
                else if (v != null && IsSerializableClass(t)) Fill(v, depth + 1);
            }
        }

        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType, true).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}
