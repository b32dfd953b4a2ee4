// Stand-in for the JsonExSerializer library, which no package registry serves.
// Only the members the project calls; the JSON work is handed on to Newtonsoft.Json.
// JSON keys are the public member names; members marked [JsonExIgnore] are left out.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonExSerializer
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonExIgnoreAttribute : Attribute
    {
    }

    public class Serializer
    {
        private readonly Type type;
        private readonly JsonSerializerSettings settings;

        public Serializer(Type type)
        {
            this.type = type;
            settings = new JsonSerializerSettings();
            settings.ContractResolver = new IgnoreResolver();
        }

        public string Serialize(object o)
        {
            return JsonConvert.SerializeObject(o, type, settings);
        }

        public object Deserialize(string input)
        {
            return JsonConvert.DeserializeObject(input, type, settings);
        }

        public object Deserialize(Stream input)
        {
            using (StreamReader reader = new StreamReader(input, Encoding.UTF8))
            {
                return Deserialize(reader.ReadToEnd());
            }
        }

        private class IgnoreResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member.IsDefined(typeof(JsonExIgnoreAttribute), true))
                {
                    property.Ignored = true;
                }
                return property;
            }
        }
    }
}
