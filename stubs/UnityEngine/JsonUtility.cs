// Stands in for the Unity engine: JsonUtility (Unity's serialization rules, the work handed to Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Serializes through Newtonsoft.Json with a contract resolver that chooses fields the way
    /// Unity does. The resolver walks the type's base classes down to the engine types and keeps
    /// the public or SerializeField fields whose types pass IsSerializable. It marks each of these
    /// fields readable and writable, so private ones are reached too. FromJsonOverwrite fills in
    /// the existing object, and Replace handling makes lists and nested objects read from the JSON
    /// replace the old ones instead of merging with them.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            if (obj.GetType().IsPrimitive || obj is string || obj is Array || obj is System.Collections.IList)
            {
                throw new ArgumentException("JsonUtility.ToJson does not support engine types or primitive/array roots.");
            }
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json))
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
            }
        }

        // Fields only: public or [SerializeField], not [NonSerialized], static, readonly or of types Unity does not serialize.
        // Objects are made without running constructors, as Unity's serializer does.
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                if (chain.Count == 0)
                {
                    chain.Add(objectType);
                }
                return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            private static bool IsSerializable(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    return true;
                }
                Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element != null)
                {
                    return !element.IsArray && !(element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(element);
                }
                if (type.Assembly == typeof(Object).Assembly)
                {
                    return type.IsValueType || typeof(Events.UnityEventBase).IsAssignableFrom(type);
                }
                return type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                    && !type.IsAbstract && !type.IsGenericTypeDefinition && !(type.Namespace ?? "").StartsWith("System");
            }
        }
    }
}
