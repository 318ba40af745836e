// Stand-in for the JSONObject library: a parsed JSON tree built with System.Text.Json.
// Invalid or empty text throws (JsonException), so callers notice a failed read.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    // Children of an array, or the values of an object (in order).
    public List<JSONObject> list = new List<JSONObject>();
    public long i;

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

    void Fill(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                foreach (JsonProperty p in e.EnumerateObject()) list.Add(new JSONObject(p.Value));
                break;
            case JsonValueKind.Array:
                foreach (JsonElement c in e.EnumerateArray()) list.Add(new JSONObject(c));
                break;
            case JsonValueKind.Number:
                i = e.TryGetInt64(out long whole) ? whole : (long)e.GetDouble();
                break;
        }
    }
}
