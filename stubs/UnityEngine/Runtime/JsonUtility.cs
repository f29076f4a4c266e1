// Stand-in for Unity's JsonUtility (UnityEngine.JSONSerializeModule): public fields to and from JSON text through System.Text.Json; unreadable text throws ArgumentException.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new System.ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }
}
