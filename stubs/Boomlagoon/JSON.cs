// Stand-in for Boomlagoon.JSON (JSON reader package): a thin wrapper that hands the parsing on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly JsonElement element;

        internal JSONObject(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>Null when the text is not a JSON object.</summary>
        public static JSONObject Parse(string text)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                {
                    return doc.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject(doc.RootElement.Clone()) : null;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>Throws when the key is missing or its value is not a number.</summary>
        public double GetNumber(string key)
        {
            return element.GetProperty(key).GetDouble();
        }

        /// <summary>Null when the key is missing or its value is not a string.</summary>
        public string GetString(string key)
        {
            JsonElement value;
            return element.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        /// <summary>The pairs in file order.</summary>
        public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
        {
            foreach (JsonProperty property in element.EnumerateObject())
            {
                yield return new KeyValuePair<string, JSONValue>(property.Name, new JSONValue(property.Value));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class JSONValue
    {
        private readonly JsonElement element;

        internal JSONValue(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>The object for an object value, else null.</summary>
        public JSONObject Obj
        {
            get { return element.ValueKind == JsonValueKind.Object ? new JSONObject(element) : null; }
        }
    }
}
