/*
 * Converts values to and from JSON through Unity's JsonUtility. Strings pass through unchanged,
 * and a null non-string value becomes "{}".
 */
using UnityEngine;

public static class SerializationUtils
{
    public static string SerializeIfNotString<T>(T value)
    {
        if (value is string)
        {
            return value.ToString();
        }

        // Serialize applies the same string check, so both methods return the same result.
        return Serialize(value);
    }

    public static string Serialize<T>(T value)
    {
        if (value is string)
        {
            return value.ToString();
        }
        
        return value == null ? "{}" : JsonUtility.ToJson(value);
    }

    public static T Deserialize<T>(string value)
    {
        return JsonUtility.FromJson<T>(value);
    }
}
