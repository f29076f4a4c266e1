// Stand-in for Ferr's Ferr_JSONValue: a JSON value (null, number, string, bool, object, array) read from text and set by dotted path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

public class Ferr_JSONValue
{
    object _value;

    public Ferr_JSONValue()
    {
    }

    public static implicit operator Ferr_JSONValue(float value) { return new Ferr_JSONValue { _value = value }; }
    public static implicit operator Ferr_JSONValue(string value) { return new Ferr_JSONValue { _value = value }; }
    public static implicit operator Ferr_JSONValue(bool value) { return new Ferr_JSONValue { _value = value }; }

    public void FromString(string text)
    {
        using (JsonDocument doc = JsonDocument.Parse(text))
            _value = Read(doc.RootElement)._value;
    }

    static Ferr_JSONValue Read(JsonElement e)
    {
        Ferr_JSONValue result = new Ferr_JSONValue();
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, Ferr_JSONValue> obj = new Dictionary<string, Ferr_JSONValue>();
                foreach (JsonProperty p in e.EnumerateObject())
                    obj[p.Name] = Read(p.Value);
                result._value = obj;
                break;
            case JsonValueKind.Array:
                List<Ferr_JSONValue> list = new List<Ferr_JSONValue>();
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(Read(item));
                result._value = list;
                break;
            case JsonValueKind.String: result._value = e.GetString(); break;
            case JsonValueKind.Number: result._value = e.GetSingle(); break;
            case JsonValueKind.True: result._value = true; break;
            case JsonValueKind.False: result._value = false; break;
        }
        return result;
    }

    // "a.b.c" walks nested objects; "list.2" indexes an array; setting creates missing entries.
    public Ferr_JSONValue this[string path]
    {
        set
        {
            string[] parts = path.Split('.');
            Ferr_JSONValue current = this;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                Ferr_JSONValue next = current.Child(parts[i]);
                if (next == null)
                {
                    next = new Ferr_JSONValue { _value = new Dictionary<string, Ferr_JSONValue>() };
                    current.SetChild(parts[i], next);
                }
                current = next;
            }
            current.SetChild(parts[parts.Length - 1], value);
        }
    }

    Ferr_JSONValue Child(string key)
    {
        Dictionary<string, Ferr_JSONValue> obj = _value as Dictionary<string, Ferr_JSONValue>;
        if (obj != null)
        {
            Ferr_JSONValue child;
            return obj.TryGetValue(key, out child) ? child : null;
        }
        List<Ferr_JSONValue> list = _value as List<Ferr_JSONValue>;
        int index;
        return ListIndex(list, key, out index) ? list[index] : null;
    }

    // True if key names an existing entry of list.
    static bool ListIndex(List<Ferr_JSONValue> list, string key, out int index)
    {
        index = -1;
        return list != null && int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out index) && index >= 0 && index < list.Count;
    }

    void SetChild(string key, Ferr_JSONValue child)
    {
        List<Ferr_JSONValue> list = _value as List<Ferr_JSONValue>;
        int index;
        if (ListIndex(list, key, out index))
        {
            list[index] = child;
            return;
        }
        Dictionary<string, Ferr_JSONValue> obj = _value as Dictionary<string, Ferr_JSONValue>;
        if (obj == null)
        {
            obj = new Dictionary<string, Ferr_JSONValue>();
            _value = obj;
        }
        obj[key] = child;
    }
}
