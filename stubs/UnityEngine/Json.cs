// Stand-in for the Unity engine's JsonUtility (Unity's field rules, work handed to Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Ser.Fields(t).Where(f => !Skip(f)).Cast<MemberInfo>().ToList();

            static bool Skip(FieldInfo f)
            {
                var e = Ser.Element(f.FieldType) ?? f.FieldType;
                return typeof(Object).IsAssignableFrom(e) || (typeof(Object).IsAssignableFrom(f.DeclaringType) && Ser.IsEngine(f.DeclaringType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.ValueProvider = new Fill(p.ValueProvider, p.PropertyType);
                return p;
            }
        }

        // Unity writes an empty string, list or object where a field is null.
        class Fill : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public Fill(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target) => inner.GetValue(target) ?? Ser.Default(type);
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);
        /// <summary>
        /// Unity's JsonUtility throws for a top-level array or primitive and for MonoBehaviour or
        /// ScriptableObject types, but this stub does not reject them.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }
}
