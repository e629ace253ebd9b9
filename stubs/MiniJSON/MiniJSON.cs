// Stand-in for the old MiniJSON class (global namespace) that the game bundles: JSON to and from
// Hashtable, ArrayList, double, string, bool and null. Only the two members the game's files call are here.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// JSON decoding to Hashtable/ArrayList/double/string/bool/null, and encoding back.
/// </summary>
public static class MiniJSON
{
    /// <summary>
    /// Decodes JSON text; objects become Hashtable, arrays ArrayList, numbers double. Null, blank or malformed text gives null.
    /// </summary>
    public static object jsonDecode(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return null;
        }
        int pos = 0;
        object value;
        if (!ParseValue(json, ref pos, out value))
        {
            return null;
        }
        SkipSpace(json, ref pos);
        return pos == json.Length ? value : null;
    }

    /// <summary>
    /// Encodes IDictionary, IList/arrays, strings, chars, numbers, bools and null as JSON. With pretty, it writes
    /// one member per line, two spaces per level, starting at indentLevel. Other types, NaN and infinity throw ArgumentException.
    /// </summary>
    public static string jsonEncode(object json, bool pretty = false, int indentLevel = 0)
    {
        StringBuilder sb = new StringBuilder();
        Encode(json, sb, pretty, Math.Max(0, indentLevel));
        return sb.ToString();
    }

    private static void Encode(object value, StringBuilder sb, bool pretty, int level)
    {
        if (value == null)
        {
            sb.Append("null");
        }
        else if (value is string || value is char)
        {
            EncodeString(value.ToString(), sb);
        }
        else if (value is bool)
        {
            sb.Append((bool)value ? "true" : "false");
        }
        else if (value is IDictionary)
        {
            IDictionary dict = (IDictionary)value;
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry e in dict)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                NewLine(sb, pretty, level + 1);
                EncodeString(Convert.ToString(e.Key, CultureInfo.InvariantCulture), sb);
                sb.Append(pretty ? ": " : ":");
                Encode(e.Value, sb, pretty, level + 1);
            }
            if (!first)
            {
                NewLine(sb, pretty, level);
            }
            sb.Append('}');
        }
        else if (value is IList)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in (IList)value)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                NewLine(sb, pretty, level + 1);
                Encode(item, sb, pretty, level + 1);
            }
            if (!first)
            {
                NewLine(sb, pretty, level);
            }
            sb.Append(']');
        }
        else if (IsNumber(value))
        {
            if ((value is double && !double.IsFinite((double)value)) || (value is float && !float.IsFinite((float)value)))
            {
                throw new ArgumentException("MiniJSON: cannot encode " + value);
            }
            sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        else
        {
            throw new ArgumentException("MiniJSON: cannot encode a " + value.GetType().FullName);
        }
    }

    private static bool IsNumber(object value)
    {
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                return !(value is Enum);
        }
        return false;
    }

    private static void NewLine(StringBuilder sb, bool pretty, int level)
    {
        if (pretty)
        {
            sb.Append('\n').Append(' ', 2 * level);
        }
    }

    private static void EncodeString(string s, StringBuilder sb)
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

    private static bool ParseValue(string s, ref int pos, out object value)
    {
        value = null;
        SkipSpace(s, ref pos);
        if (pos >= s.Length)
        {
            return false;
        }
        char c = s[pos];
        if (c == '{')
        {
            Hashtable table = new Hashtable();
            pos++;
            SkipSpace(s, ref pos);
            if (pos < s.Length && s[pos] == '}')
            {
                pos++;
                value = table;
                return true;
            }
            while (true)
            {
                SkipSpace(s, ref pos);
                string key;
                object member;
                if (pos >= s.Length || s[pos] != '"' || !ParseString(s, ref pos, out key))
                {
                    return false;
                }
                SkipSpace(s, ref pos);
                if (pos >= s.Length || s[pos] != ':')
                {
                    return false;
                }
                pos++;
                if (!ParseValue(s, ref pos, out member))
                {
                    return false;
                }
                table[key] = member;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (pos < s.Length && s[pos] == '}')
                {
                    pos++;
                    value = table;
                    return true;
                }
                return false;
            }
        }
        if (c == '[')
        {
            ArrayList list = new ArrayList();
            pos++;
            SkipSpace(s, ref pos);
            if (pos < s.Length && s[pos] == ']')
            {
                pos++;
                value = list;
                return true;
            }
            while (true)
            {
                object item;
                if (!ParseValue(s, ref pos, out item))
                {
                    return false;
                }
                list.Add(item);
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ',')
                {
                    pos++;
                    continue;
                }
                if (pos < s.Length && s[pos] == ']')
                {
                    pos++;
                    value = list;
                    return true;
                }
                return false;
            }
        }
        if (c == '"')
        {
            string str;
            bool ok = ParseString(s, ref pos, out str);
            value = str;
            return ok;
        }
        if (c == '-' || (c >= '0' && c <= '9'))
        {
            return ParseNumber(s, ref pos, out value);
        }
        foreach (string word in new[] { "true", "false", "null" })
        {
            if (string.CompareOrdinal(s, pos, word, 0, word.Length) == 0)
            {
                pos += word.Length;
                value = word == "null" ? null : (object)(word == "true");
                return true;
            }
        }
        return false;
    }

    private static bool ParseString(string s, ref int pos, out string value)
    {
        value = null;
        StringBuilder sb = new StringBuilder();
        pos++;
        while (pos < s.Length)
        {
            char c = s[pos++];
            if (c == '"')
            {
                value = sb.ToString();
                return true;
            }
            if (c < ' ')
            {
                return false;
            }
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            if (pos >= s.Length)
            {
                return false;
            }
            char e = s[pos++];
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
                    if (pos + 4 > s.Length || !int.TryParse(s.AsSpan(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                    {
                        return false;
                    }
                    sb.Append((char)code);
                    pos += 4;
                    break;
                default:
                    return false;
            }
        }
        return false;
    }

    private static bool ParseNumber(string s, ref int pos, out object value)
    {
        value = null;
        int start = pos;
        if (s[pos] == '-')
        {
            pos++;
        }
        if (pos < s.Length && s[pos] == '0')
        {
            pos++;
        }
        else if (!Digits(s, ref pos))
        {
            return false;
        }
        if (pos < s.Length && s[pos] == '.')
        {
            pos++;
            if (!Digits(s, ref pos))
            {
                return false;
            }
        }
        if (pos < s.Length && (s[pos] == 'e' || s[pos] == 'E'))
        {
            pos++;
            if (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
            {
                pos++;
            }
            if (!Digits(s, ref pos))
            {
                return false;
            }
        }
        value = double.Parse(s.AsSpan(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        return true;
    }

    private static bool Digits(string s, ref int pos)
    {
        int start = pos;
        while (pos < s.Length && s[pos] >= '0' && s[pos] <= '9')
        {
            pos++;
        }
        return pos > start;
    }

    private static void SkipSpace(string s, ref int pos)
    {
        while (pos < s.Length && (s[pos] == ' ' || s[pos] == '\t' || s[pos] == '\n' || s[pos] == '\r'))
        {
            pos++;
        }
    }
}
