// Stand-in for SimpleJSON (a small JSON reader): own code written from what src/ calls, not the
// real library; it hands on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>The member of an object node; null when there is no such member.</summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement member;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out member))
                {
                    return new JSONNode(member);
                }
                return null;
            }
        }

        /// <summary>A string's text, null for JSON null, else the JSON text (numbers, true, objects).</summary>
        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Null:
                        return null;
                    default:
                        return element.GetRawText();
                }
            }
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        public override string ToString()
        {
            return element.GetRawText();
        }
    }
}
