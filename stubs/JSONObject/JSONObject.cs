// Stand-in for the JSONObject library: a parsed JSON tree built with System.Text.Json.
// Invalid or empty text throws (JsonException), so callers notice a failed read.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    // Children of an array, or the values of an object (in order, matching keys).
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public long i;
    public float n;
    public bool b;
    public string str;

    public JSONObject(string text)
    {
        using (JsonDocument doc = JsonDocument.Parse(text))
        {
            Fill(doc.RootElement);
        }
    }

    JSONObject(JsonElement e)
    {
        Fill(e);
    }

    // The value under a key of an object (null when missing).
    public JSONObject this[string key]
    {
        get
        {
            int k = keys.IndexOf(key);
            return k < 0 ? null : list[k];
        }
    }

    void Fill(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Array:
                foreach (JsonElement c in e.EnumerateArray()) list.Add(new JSONObject(c));
                break;
            case JsonValueKind.Number:
                n = (float)e.GetDouble();
                i = e.TryGetInt64(out long whole) ? whole : (long)e.GetDouble();
                break;
            case JsonValueKind.String:
                str = e.GetString();
                break;
            case JsonValueKind.True:
                b = true;
                break;
        }
    }
}
