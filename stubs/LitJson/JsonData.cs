// Small replacement for LitJson (not served here), written from the BELNELIO SDK's calls only.
// Parsing and writing hand on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    //an object holds its members in the dictionary; a string, a number or a list holds its value
    public class JsonData : Dictionary<string, JsonData>
    {
        JsonNode m_value = null;

        public JsonData()
        {
        }

        JsonData(JsonNode value)
        {
            m_value = value;
        }

        public bool IsObject
        {
            // An empty JsonData counts as an object here and writes as {}. In LitJson, a new
            // JsonData has no type until a member or value is set, so IsObject is false.
            get { return m_value == null; }
        }

        public static implicit operator JsonData(string str)
        {
            return new JsonData(JsonValue.Create(str));
        }

        public static implicit operator JsonData(int n)
        {
            return new JsonData(JsonValue.Create(n));
        }

        public string ToJson()
        {
            return ToNode().ToJsonString();
        }

        public override string ToString()
        {
            // For an object, LitJson's ToString gives the text "JsonData object", not the JSON.
            return m_value != null && m_value.GetValueKind() == JsonValueKind.String ? m_value.GetValue<string>() : ToJson();
        }

        JsonNode ToNode()
        {
            if (!IsObject)
            {
                return m_value.DeepClone();
            }
            JsonObject obj = new JsonObject();
            foreach (KeyValuePair<string, JsonData> member in this)
            {
                obj[member.Key] = member.Value.ToNode();
            }
            return obj;
        }

        internal static JsonData FromNode(JsonNode node)
        {
            if (!(node is JsonObject))
            {
                return new JsonData(node);
            }
            JsonData data = new JsonData();
            foreach (KeyValuePair<string, JsonNode> member in (JsonObject)node)
            {
                data[member.Key] = FromNode(member.Value);
            }
            return data;
        }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            return JsonData.FromNode(JsonNode.Parse(json));
        }

        //public fields, nested lists
        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
