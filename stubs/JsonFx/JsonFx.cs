// Replacement of JsonFx (Pathfinding.Serialization.JsonFx): JSON reading and writing that hands on to
// Newtonsoft.Json. Public fields and read-write public properties are members, as in JsonFx; JsonName
// renames a member, JsonIgnore leaves it out, enums are written by name, and IJsonSerializable types
// read and write themselves.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public JsonNameAttribute(string jsonName) { Name = jsonName; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JsonIgnoreAttribute : Attribute { }

    /// <summary>A type that reads and writes its own JSON.</summary>
    public interface IJsonSerializable
    {
        void ReadJson(JsonReader reader);
        void WriteJson(JsonWriter writer);
    }

    public class JsonReader
    {
        readonly JToken token;

        JsonReader(JToken token) { this.token = token; }

        /// <summary>Reads the value at hand as the given type.</summary>
        public object Read(Type expectedType, bool typeIsHint)
        {
            if (token == null || token.Type == JTokenType.Null)
                return null;
            // With no expected type, a JSON object comes back as a Newtonsoft JObject, not the
            // string-keyed dictionary JsonFx gives.
            return token.ToObject(expectedType ?? typeof(object), JsonFxContract.Serializer);
        }

        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            using (var text = new System.IO.StringReader(value))
            using (var reader = new JsonTextReader(text)) {
                return JsonFxContract.Serializer.Deserialize(reader, type);
            }
        }

        internal static object ReadSelf(JToken token, Type type)
        {
            var value = (IJsonSerializable)Activator.CreateInstance(type, true);
            value.ReadJson(new JsonReader(token));
            return value;
        }
    }

    public class JsonWriter
    {
        readonly Newtonsoft.Json.JsonWriter writer;

        JsonWriter(Newtonsoft.Json.JsonWriter writer) { this.writer = writer; }

        /// <summary>Writes a value at the writer's place.</summary>
        public void Write(object value)
        {
            JsonFxContract.Serializer.Serialize(writer, value);
        }

        public static string Serialize(object value)
        {
            using (var text = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture)) {
                JsonFxContract.Serializer.Serialize(text, value);
                return text.ToString();
            }
        }

        internal static void WriteSelf(Newtonsoft.Json.JsonWriter writer, IJsonSerializable value)
        {
            value.WriteJson(new JsonWriter(writer));
        }
    }

    /// <summary>The member rules of JsonFx, given to Newtonsoft.Json.</summary>
    class JsonFxContract : DefaultContractResolver
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings {
            ContractResolver = new JsonFxContract(),
            Converters = { new SelfConverter(), new StringEnumConverter() },
            Culture = System.Globalization.CultureInfo.InvariantCulture,
        });

        protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new System.Collections.Generic.List<MemberInfo>();
            foreach (var field in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                if (!field.IsInitOnly)
                    members.Add(field);
            }
            foreach (var property in objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && property.GetGetMethod() != null && property.GetSetMethod() != null)
                    members.Add(property);
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (member.IsDefined(typeof(JsonIgnoreAttribute), true)) {
                property.Ignored = true;
            }
            var name = member.GetCustomAttribute<JsonNameAttribute>(true);
            if (name != null && !string.IsNullOrEmpty(name.Name)) {
                property.PropertyName = name.Name;
            }
            return property;
        }

        class SelfConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(IJsonSerializable).IsAssignableFrom(objectType) && !objectType.IsInterface && !objectType.IsAbstract;
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                if (token.Type == JTokenType.Null)
                    return null;
                return JsonReader.ReadSelf(token, objectType);
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
            {
                JsonWriter.WriteSelf(writer, (IJsonSerializable)value);
            }
        }
    }
}
