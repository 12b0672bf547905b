// Stand-in for the JSONObject library (global class JSONObject), which is not served here: only the members
// DataManager and MonsterCreator call. System.Text.Json does the parsing; the tree is built from its JsonDocument.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    static readonly JsonDocumentOptions Options = new JsonDocumentOptions
    {
        CommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    /// <summary>The children of an array or object, in document order; empty for a single value.</summary>
    public List<JSONObject> list = new List<JSONObject>();
    /// <summary>The keys of an object, in document order (parallel to list); empty for anything else.</summary>
    public List<string> keys = new List<string>();
    /// <summary>The value of a string; null for anything else.</summary>
    public string str;
    /// <summary>The value of a number; 0 for anything else.</summary>
    public float n;
    /// <summary>The value of a number as an integer (a fraction is cut off); 0 for anything else.</summary>
    public long i;

    public JSONObject(string json)
    {
        using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF'), Options))
            Fill(doc.RootElement);
    }

    JSONObject(JsonElement element)
    {
        Fill(element);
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
                foreach (JsonElement item in e.EnumerateArray())
                    list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String:
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                double d = e.GetDouble();
                n = (float)d;
                i = e.TryGetInt64(out long whole) ? whole : (long)d;
                break;
        }
    }

    /// <summary>How many children an array or object has; 0 for a single value.</summary>
    public int Count => list.Count;

    /// <summary>The index-th child of an array or object; null when there is no such child.</summary>
    public JSONObject this[int index] => index >= 0 && index < list.Count ? list[index] : null;

    /// <summary>The value of an object's key; null when the key is missing (or this is not an object).</summary>
    public JSONObject this[string key]
    {
        get
        {
            int at = keys.IndexOf(key);
            return at < 0 ? null : list[at];
        }
    }
}
