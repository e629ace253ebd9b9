// Stand-in for the old MiniJSON class (global namespace) that the game bundles: JSON to and from
// Hashtable, ArrayList, double, string, bool and null. Only the two members the game's files call are here.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using Calvitec.MatchEngine.Libs.SimpleJSON;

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
        try
        {
            return ToObject(JSONNode.Parse(json));
        }
        catch (FormatException)
        {
            return null;
        }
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
        JSONNode.NewLine(sb, pretty ? 2 : 0, level);
    }

    private static void EncodeString(string s, StringBuilder sb)
    {
        JSONNode.WriteString(sb, s);
    }

    /// <summary>
    /// The SimpleJSON stand-in parses the same strict JSON; its tree becomes Hashtable, ArrayList, double,
    /// string, bool and null.
    /// </summary>
    private static object ToObject(JSONNode node)
    {
        if (node is JSONClass)
        {
            Hashtable table = new Hashtable();
            foreach (var pair in node.KeyValuePairs)
            {
                table[pair.Key] = ToObject(pair.Value);
            }
            return table;
        }
        if (node is JSONArray)
        {
            ArrayList list = new ArrayList();
            foreach (JSONNode item in node.Children)
            {
                list.Add(ToObject(item));
            }
            return list;
        }
        JSONData data = node as JSONData;
        switch (data?.ValueKind)
        {
            case JSONData.Kind.Number: return double.Parse(data.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            case JSONData.Kind.Bool: return data.Value == "true";
            case JSONData.Kind.String: return data.Value;
            default: return null;
        }
    }
}
