// Stand-in for SimpleJson as the Pomelo .NET client bundles it (namespace SimpleJson): JsonObject, JsonArray
// and the SimpleJson.DeserializeObject<T> the game's files call. The JSON text is read and written with
// Newtonsoft.Json; values come back as a JSON parser gives them: objects as JsonObject, arrays as
// JsonArray, whole numbers as long, other numbers as double, strings, bools and null. It lives beside the
// Pomelo client (not in a folder of its own) so that it does not share a folder name, but for case, with
// stubs/SimpleJSON, the other library of that name the game bundles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SimpleJson
{
    /// <summary>
    /// A JSON object: member names to values, in the order they were added. Reading a name that is not
    /// there gives null. ToString gives the object as JSON text.
    /// </summary>
    public class JsonObject : IDictionary<string, object>
    {
        private readonly Dictionary<string, object> members = new Dictionary<string, object>();
        private readonly List<string> order = new List<string>();

        public object this[string key]
        {
            get { object value; return members.TryGetValue(key, out value) ? value : null; }
            set
            {
                if (!members.ContainsKey(key)) order.Add(key);
                members[key] = value;
            }
        }

        public ICollection<string> Keys { get { return order.ToArray(); } }

        public ICollection<object> Values { get { return order.ConvertAll(k => members[k]); } }

        public int Count { get { return members.Count; } }

        public bool IsReadOnly { get { return false; } }

        public void Add(string key, object value)
        {
            members.Add(key, value);
            order.Add(key);
        }

        public bool ContainsKey(string key) { return members.ContainsKey(key); }

        public bool TryGetValue(string key, out object value) { return members.TryGetValue(key, out value); }

        public bool Remove(string key)
        {
            order.Remove(key);
            return members.Remove(key);
        }

        public void Clear()
        {
            members.Clear();
            order.Clear();
        }

        public void Add(KeyValuePair<string, object> item) { Add(item.Key, item.Value); }

        public bool Contains(KeyValuePair<string, object> item)
        {
            return ((ICollection<KeyValuePair<string, object>>)members).Contains(item);
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            foreach (var pair in this) array[arrayIndex++] = pair;
        }

        public bool Remove(KeyValuePair<string, object> item) { return Contains(item) && Remove(item.Key); }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            foreach (var key in order.ToArray()) yield return new KeyValuePair<string, object>(key, members[key]);
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    /// <summary>
    /// A JSON array. ToString gives it as JSON text.
    /// </summary>
    public class JsonArray : List<object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }

    /// <summary>
    /// Reads and writes JSON text.
    /// </summary>
    public static class SimpleJson
    {
        /// <summary>
        /// Reads JSON text. For JsonObject, JsonArray or object the value is the parsed tree (a cast that
        /// does not fit throws); any other type is filled from the text as Newtonsoft.Json does. Text
        /// that is empty or not JSON throws.
        /// </summary>
        public static T DeserializeObject<T>(string json)
        {
            if (typeof(T) != typeof(JsonObject) && typeof(T) != typeof(JsonArray) && typeof(T) != typeof(object))
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            using (var reader = new JsonTextReader(new StringReader(json ?? string.Empty)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                if (!reader.Read()) throw new FormatException("no JSON value in the text");
                object value = ReadValue(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment) throw new FormatException("text after the JSON value");
                }
                return (T)value;
            }
        }

        /// <summary>
        /// Writes a value as JSON text: JsonObject and other dictionaries as objects, lists as arrays, other
        /// objects by their public fields and properties.
        /// </summary>
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        private static object ReadValue(JsonReader reader)
        {
            while (reader.TokenType == JsonToken.Comment) reader.Read();
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var obj = new JsonObject();
                    while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                    {
                        if (reader.TokenType == JsonToken.Comment) continue;
                        string name = (string)reader.Value;
                        reader.Read();
                        obj[name] = ReadValue(reader);
                    }
                    return obj;
                case JsonToken.StartArray:
                    var array = new JsonArray();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                    {
                        if (reader.TokenType == JsonToken.Comment) continue;
                        array.Add(ReadValue(reader));
                    }
                    return array;
                case JsonToken.Integer:
                case JsonToken.Float:
                case JsonToken.String:
                case JsonToken.Boolean:
                    return reader.Value;
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return null;
                default:
                    throw new FormatException("unexpected JSON token " + reader.TokenType);
            }
        }
    }
}
