// Stand-in for the SimpleJSON library (namespace Calvitec.MatchEngine.Libs.SimpleJSON) that the game bundles:
// a JSON tree of nodes with a real parser and writer. Only the members the game's files call are here.
// A missing key reads as a node that compares equal to null and stores a value in its parent when one
// is set through it (AsInt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Calvitec.MatchEngine.Libs.SimpleJSON
{
    /// <summary>
    /// Parses JSON text.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
    }

    /// <summary>
    /// One member of an object: its key and its node. .NET's System.Collections.Generic also has a non-generic
    /// KeyValuePair, so a file importing both namespaces needs `using KeyValuePair = Calvitec.MatchEngine.Libs.SimpleJSON.KeyValuePair;`.
    /// </summary>
    public class KeyValuePair
    {
        public KeyValuePair(string key, JSONNode value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public JSONNode Value { get; private set; }
    }

    /// <summary>
    /// A JSON value: object (JSONClass), array (JSONArray), leaf, or a missing key.
    /// </summary>
    public abstract class JSONNode
    {
        /// <summary>
        /// Parses JSON text; null or blank text gives null. Malformed text throws FormatException.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            return new Parser(text).ParseDocument();
        }

        /// <summary>
        /// The member under key; a missing one reads as a node equal to null.
        /// </summary>
        public virtual JSONNode this[string key]
        {
            // On a node that is not an object, this stub returns a detached missing node that
            // compares equal to null, so a chained lookup such as node["a"]["b"] never throws.
            // SimpleJSON's base indexer returns a real null, so reading a member of that result
            // throws a NullReferenceException there.
            get { return new JSONMissing(null, null); }
            // In SimpleJSON the base setter does nothing. This stub throws instead, and so does
            // assigning a member through a missing node. SimpleJSON's placeholder for a missing
            // key creates a new object in the parent when you do that.
            set { throw new InvalidOperationException("Not a JSON object: " + ToString()); }
        }

        /// <summary>
        /// The text of a leaf (a number as written); null when missing or JSON null; the JSON text of an object or array.
        /// </summary>
        public virtual string Value { get { return ToString(); } }

        public virtual IEnumerable<JSONNode> Children { get { return Array.Empty<JSONNode>(); } }

        public virtual IEnumerable<KeyValuePair> KeyValuePairs { get { return Array.Empty<KeyValuePair>(); } }

        /// <summary>
        /// The value as an int (0 when it is not a number); setting it stores a number.
        /// </summary>
        public int AsInt
        {
            get
            {
                string s = Value;
                int i;
                double d;
                if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                {
                    return i;
                }
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d >= int.MinValue && d <= int.MaxValue)
                {
                    return (int)d;
                }
                return 0;
            }
            set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// The value as a float (0 when it is not a number).
        /// </summary>
        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
            }
        }

        /// <summary>
        /// True for true or "true" (any case) and for a non-zero number; otherwise false.
        /// </summary>
        public bool AsBool
        {
            get
            {
                string s = Value;
                bool b;
                double d;
                if (bool.TryParse(s, out b))
                {
                    return b;
                }
                // For text that is neither a bool nor a number, this stub gives false. SimpleJSON
                // returns true whenever the text is not empty, so there "abc" and "0" both read as
                // true.
                return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d != 0;
            }
        }

        /// <summary>
        /// This node as an array, or null when it is not one.
        /// </summary>
        public JSONArray AsArray { get { return this as JSONArray; } }

        /// <summary>
        /// JSON text; indent is the number of spaces per level, 0 for a single line.
        /// </summary>
        public string ToJSON(int indent)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, Math.Max(0, indent), 0);
            return sb.ToString();
        }

        /// <summary>
        /// Single-line JSON text (a string leaf comes out quoted).
        /// </summary>
        public override string ToString() { return ToJSON(0); }

        public static implicit operator JSONNode(string s) { return new JSONData(s, s == null ? JSONData.Kind.Null : JSONData.Kind.String); }

        public static implicit operator string(JSONNode node) { return node is null ? null : node.Value; }

        /// <summary>
        /// A missing key or a JSON null equals null; otherwise nodes compare by reference.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (IsNullLike(a) && IsNullLike(b))
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }

        public override bool Equals(object obj) { return this == obj; }

        public override int GetHashCode() { return base.GetHashCode(); }

        internal virtual bool IsNull { get { return false; } }

        internal virtual void SetNumber(string text)
        {
            throw new InvalidOperationException("Cannot set a number on " + GetType().Name);
        }

        internal abstract void Write(StringBuilder sb, int indent, int level);

        /// <summary>
        /// What a container stores for a node: a JSON null instead of null or a missing node.
        /// </summary>
        internal static JSONNode Stored(JSONNode node)
        {
            return IsNullLike(node) && !(node is JSONData) ? new JSONData(null, JSONData.Kind.Null) : node;
        }

        private static bool IsNullLike(object o)
        {
            return o is null || (o is JSONNode n && n.IsNull);
        }

        internal static void NewLine(StringBuilder sb, int indent, int level)
        {
            if (indent > 0)
            {
                sb.Append('\n').Append(' ', indent * level);
            }
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// Recursive-descent JSON parser.
        /// </summary>
        private sealed class Parser
        {
            private readonly string text;
            private int pos;

            public Parser(string text) { this.text = text; }

            public JSONNode ParseDocument()
            {
                JSONNode node = ParseValue();
                SkipSpace();
                if (pos < text.Length)
                {
                    throw Error("unexpected text after the value");
                }
                return node;
            }

            private JSONNode ParseValue()
            {
                SkipSpace();
                if (pos >= text.Length)
                {
                    throw Error("unexpected end");
                }
                char c = text[pos];
                switch (c)
                {
                    case '{': return ParseObject();
                    case '[': return ParseArray();
                    case '"': return new JSONData(ParseString(), JSONData.Kind.String);
                    case 't': Expect("true"); return new JSONData("true", JSONData.Kind.Bool);
                    case 'f': Expect("false"); return new JSONData("false", JSONData.Kind.Bool);
                    case 'n': Expect("null"); return new JSONData(null, JSONData.Kind.Null);
                }
                if (c == '-' || (c >= '0' && c <= '9'))
                {
                    return new JSONData(ParseNumber(), JSONData.Kind.Number);
                }
                throw Error("unexpected character '" + c + "'");
            }

            private JSONClass ParseObject()
            {
                JSONClass obj = new JSONClass();
                pos++;
                SkipSpace();
                if (Peek() == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace();
                    if (Peek() != '"')
                    {
                        throw Error("expected a key");
                    }
                    string key = ParseString();
                    SkipSpace();
                    if (Peek() != ':')
                    {
                        throw Error("expected ':'");
                    }
                    pos++;
                    obj[key] = ParseValue();
                    SkipSpace();
                    char c = Peek();
                    pos++;
                    if (c == '}')
                    {
                        return obj;
                    }
                    if (c != ',')
                    {
                        pos--;
                        throw Error("expected ',' or '}'");
                    }
                }
            }

            private JSONArray ParseArray()
            {
                JSONArray arr = new JSONArray();
                pos++;
                SkipSpace();
                if (Peek() == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(ParseValue());
                    SkipSpace();
                    char c = Peek();
                    pos++;
                    if (c == ']')
                    {
                        return arr;
                    }
                    if (c != ',')
                    {
                        pos--;
                        throw Error("expected ',' or ']'");
                    }
                }
            }

            private string ParseString()
            {
                StringBuilder sb = new StringBuilder();
                pos++;
                while (true)
                {
                    if (pos >= text.Length)
                    {
                        throw Error("unterminated string");
                    }
                    char c = text[pos++];
                    if (c == '"')
                    {
                        return sb.ToString();
                    }
                    if (c < ' ')
                    {
                        throw Error("control character in string");
                    }
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    char e = pos < text.Length ? text[pos++] : '\0';
                    switch (e)
                    {
                        case '"': sb.Append('"'); break;
                        case '\\': sb.Append('\\'); break;
                        case '/': sb.Append('/'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'u':
                            int code;
                            if (pos + 4 > text.Length || !int.TryParse(text.AsSpan(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            {
                                throw Error("bad \\u escape");
                            }
                            sb.Append((char)code);
                            pos += 4;
                            break;
                        default:
                            pos--;
                            throw Error("bad escape");
                    }
                }
            }

            private string ParseNumber()
            {
                int start = pos;
                if (Peek() == '-')
                {
                    pos++;
                }
                if (Peek() == '0')
                {
                    pos++;
                }
                else if (!Digits())
                {
                    throw Error("bad number");
                }
                if (Peek() == '.')
                {
                    pos++;
                    if (!Digits())
                    {
                        throw Error("bad number");
                    }
                }
                if (Peek() == 'e' || Peek() == 'E')
                {
                    pos++;
                    if (Peek() == '+' || Peek() == '-')
                    {
                        pos++;
                    }
                    if (!Digits())
                    {
                        throw Error("bad number");
                    }
                }
                return text.Substring(start, pos - start);
            }

            private bool Digits()
            {
                int start = pos;
                while (pos < text.Length && text[pos] >= '0' && text[pos] <= '9')
                {
                    pos++;
                }
                return pos > start;
            }

            private void Expect(string word)
            {
                if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
                {
                    throw Error("unexpected character '" + text[pos] + "'");
                }
                pos += word.Length;
            }

            private char Peek() { return pos < text.Length ? text[pos] : '\0'; }

            private void SkipSpace()
            {
                while (pos < text.Length && (text[pos] == ' ' || text[pos] == '\t' || text[pos] == '\n' || text[pos] == '\r'))
                {
                    pos++;
                }
            }

            private FormatException Error(string what)
            {
                return new FormatException("JSON: " + what + " at position " + pos);
            }
        }
    }

    /// <summary>
    /// A JSON object; members keep the order they were added in.
    /// </summary>
    public class JSONClass : JSONNode
    {
        private readonly OrderedDictionary<string, JSONNode> members = new OrderedDictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return members.TryGetValue(key, out node) ? node : new JSONMissing(this, key);
            }
            set { members[key] = Stored(value); }
        }

        public override IEnumerable<JSONNode> Children { get { return members.Values; } }

        public override IEnumerable<KeyValuePair> KeyValuePairs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> m in members)
                {
                    yield return new KeyValuePair(m.Key, m.Value);
                }
            }
        }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> m in members)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                NewLine(sb, indent, level + 1);
                WriteString(sb, m.Key);
                sb.Append(indent > 0 ? ": " : ":");
                m.Value.Write(sb, indent, level + 1);
            }
            if (!first)
            {
                NewLine(sb, indent, level);
            }
            sb.Append('}');
        }
    }

    /// <summary>
    /// A JSON array; foreach over it yields JSONNode.
    /// </summary>
    public class JSONArray : JSONNode, IEnumerable
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public JSONNode this[int index] { get { return items[index]; } }

        public void Add(JSONNode node) { items.Add(Stored(node)); }

        public override IEnumerable<JSONNode> Children { get { return items; } }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                NewLine(sb, indent, level + 1);
                items[i].Write(sb, indent, level + 1);
            }
            if (items.Count > 0)
            {
                NewLine(sb, indent, level);
            }
            sb.Append(']');
        }
    }

    /// <summary>
    /// A leaf: string, number (kept as written), true/false or null.
    /// </summary>
    internal sealed class JSONData : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }

        private string text;
        private Kind kind;

        internal JSONData(string text, Kind kind)
        {
            this.text = text;
            this.kind = kind;
        }

        public override string Value { get { return text; } }

        internal Kind ValueKind { get { return kind; } }

        internal override bool IsNull { get { return kind == Kind.Null; } }

        internal override void SetNumber(string number)
        {
            text = number;
            kind = Kind.Number;
        }

        internal override void Write(StringBuilder sb, int indent, int level)
        {
            if (kind == Kind.String)
            {
                WriteString(sb, text);
            }
            else
            {
                sb.Append(kind == Kind.Null ? "null" : text);
            }
        }
    }

    /// <summary>
    /// What a missing key reads as: equal to null, with no value; setting a value through it adds the key to its object.
    /// </summary>
    internal sealed class JSONMissing : JSONNode
    {
        private readonly JSONClass parent;
        private readonly string key;

        internal JSONMissing(JSONClass parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        public override string Value { get { return null; } }

        internal override bool IsNull { get { return true; } }

        internal override void SetNumber(string number)
        {
            if (parent == null)
            {
                throw new InvalidOperationException("Cannot set a value on a node that belongs to no object");
            }
            parent[key] = new JSONData(number, JSONData.Kind.Number);
        }

        internal override void Write(StringBuilder sb, int indent, int level) { sb.Append("null"); }
    }
}
