/*
 * decode_json parses with System.Text.Json and copies the element tree recursively into plain
 * objects inside the using block. Because the copy is finished before the JsonDocument is
 * disposed, nothing returned refers to the document.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// JSON for the ad system: decodes objects to Hashtable, arrays to ArrayList, numbers to double; encodes string maps.
/// </summary>
public static class JSONUtility
{
    public static object decode_json(string json)
    {
        // Invalid JSON makes JsonDocument.Parse throw a JsonException.
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            return to_object(document.RootElement);
        }
    }

    private static object to_object(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    // A repeated property name keeps the last value, because the indexer
                    // overwrites.
                    table[property.Name] = to_object(property.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(to_object(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                // Every number becomes a double, so 3 comes back as 3.0 and callers must cast.
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                // JSON null falls through to here and maps to null.
                return null;
        }
    }

    public static string to_json(this Dictionary<string, string> data)
    {
        // Serializes to one JSON object of string pairs, so {"a": "b"} maps to {"a":"b"}.
        return JsonSerializer.Serialize(data);
    }
}
