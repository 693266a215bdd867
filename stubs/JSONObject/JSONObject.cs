// Stand-in for the JSONObject library (a small JSON DOM for Unity): only the members the game's
// scripts use. Parsing and writing are done by System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// Holds a JSON value as a tree of JSONObject nodes. An object keeps its field names in keys and
/// its values at the same indexes in list, so the two lists must grow together; duplicate names are
/// kept, and GetField finds the first. Parsing walks a System.Text.Json document recursively: a
/// number that fits a long is kept as an integer, any other number as a double, and i and f are
/// filled from either. ToString writes the tree back through Utf8JsonWriter without indentation and
/// with relaxed escaping, so non-ASCII text stays unescaped.
/// </summary>
public class JSONObject
{
    private enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    private Type type = Type.NULL;
    /// <summary>Array items, or an object's values (in the order of keys).</summary>
    public List<JSONObject> list = new List<JSONObject>();
    /// <summary>An object's field names; empty for anything else.</summary>
    public List<string> keys = new List<string>();
    public string str;
    public long i;
    public float f;

    private bool b;
    // The exact number, kept so that writing back loses nothing; useInt writes it as an integer.
    private double n;
    private bool useInt;

    /// <summary>An empty object, ready for AddField.</summary>
    public JSONObject()
    {
        type = Type.OBJECT;
    }

    /// <summary>Parses JSON text. Text that is not JSON gives a NULL object (no fields, no items).</summary>
    public JSONObject(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        try
        {
            using (var document = JsonDocument.Parse(text))
            {
                Read(document.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
            list.Clear();
            keys.Clear();
        }
    }

    public JSONObject(int value)
    {
        SetNumber(value, true);
    }

    public JSONObject(JSONObject[] items)
    {
        type = Type.ARRAY;
        list.AddRange(items);
    }

    public JSONObject(Dictionary<string, string> fields)
    {
        type = Type.OBJECT;
        foreach (var pair in fields)
        {
            keys.Add(pair.Key);
            list.Add(StringValue(pair.Value));
        }
    }

    public JSONObject(Dictionary<string, JSONObject> fields)
    {
        type = Type.OBJECT;
        foreach (var pair in fields)
        {
            keys.Add(pair.Key);
            list.Add(pair.Value ?? new JSONObject(""));
        }
    }

    private JSONObject(JsonElement element)
    {
        Read(element);
    }

    public static JSONObject Create(string text)
    {
        return new JSONObject(text);
    }

    /// <summary>The field's value, or null when this is not an object or has no such field.</summary>
    public JSONObject GetField(string name)
    {
        int index = keys.IndexOf(name);
        return index >= 0 ? list[index] : null;
    }

    public bool HasField(string name)
    {
        return keys.Contains(name);
    }

    /// <summary>Appends a field; a NULL object becomes an object first.</summary>
    public void AddField(string name, JSONObject value)
    {
        if (type == Type.NULL)
        {
            type = Type.OBJECT;
            list.Clear();
        }
        if (type != Type.OBJECT)
        {
            throw new System.InvalidOperationException("AddField on a JSON " + type);
        }
        keys.Add(name);
        list.Add(value ?? new JSONObject(""));
    }

    public override string ToString()
    {
        using (var stream = new MemoryStream())
        {
            var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var writer = new Utf8JsonWriter(stream, options))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private static JSONObject StringValue(string value)
    {
        var result = new JSONObject("");
        if (value != null)
        {
            result.type = Type.STRING;
            result.str = value;
        }
        return result;
    }

    private void SetNumber(double value, bool isInteger)
    {
        type = Type.NUMBER;
        n = value;
        useInt = isInteger;
        i = (long)value;
        f = (float)value;
    }

    private void Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (var property in element.EnumerateObject())
                {
                    keys.Add(property.Name);
                    list.Add(new JSONObject(property.Value));
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (var item in element.EnumerateArray())
                {
                    list.Add(new JSONObject(item));
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                long whole;
                if (element.TryGetInt64(out whole))
                {
                    SetNumber(whole, true);
                    i = whole;
                }
                else
                {
                    SetNumber(element.GetDouble(), false);
                }
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = element.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    private void Write(Utf8JsonWriter writer)
    {
        switch (type)
        {
            case Type.OBJECT:
                writer.WriteStartObject();
                for (int index = 0; index < keys.Count; index++)
                {
                    writer.WritePropertyName(keys[index]);
                    list[index].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (var item in list)
                {
                    item.Write(writer);
                }
                writer.WriteEndArray();
                break;
            case Type.STRING:
                writer.WriteStringValue(str);
                break;
            case Type.NUMBER:
                if (useInt)
                {
                    writer.WriteNumberValue(i);
                }
                else
                {
                    writer.WriteNumberValue(n);
                }
                break;
            case Type.BOOL:
                writer.WriteBooleanValue(b);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }
}
