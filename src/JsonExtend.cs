using System;
using System.Globalization;
using SimpleJson;

/// <summary>
/// Typed reads of the server's JSON objects.
/// </summary>
public static class JsonExtend
{
    /// <summary>
    /// The member as T: def when it is missing, null or of another kind. Numbers convert between
    /// number types, anything reads as its text for string, and a DateTime comes from its ISO text
    /// or from milliseconds since 1970.
    /// </summary>
    public static T Get<T>(this JsonObject jo, string key, T def = default(T))
    {
        object value;
        if (jo == null || !jo.TryGetValue(key, out value) || value == null)
        {
            return def;
        }
        if (value is T)
        {
            return (T)value;
        }
        try
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (typeof(T) == typeof(DateTime))
            {
                var time = value is string
                    ? DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                    : DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(value)).UtcDateTime;
                return (T)(object)time;
            }
            if (value is JsonObject || value is JsonArray)
            {
                return def;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return def;
        }
    }
}
