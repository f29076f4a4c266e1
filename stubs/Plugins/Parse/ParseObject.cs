// Stand-in for Parse's ParseObject, ParseQuery, ParseACL, ParseRole and ParseRelation: objects saved as JSON files under persistentDataPath/Parse/<class>/; tasks complete at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; private set; }
        public string ObjectId { get; internal set; }
        public ParseACL ACL { get; set; }

        public object this[string key]
        {
            get { return _data[key]; }
            set { _data[key] = value; }
        }

        public bool ContainsKey(string key)
        {
            return _data.ContainsKey(key);
        }

        public T Get<T>(string key)
        {
            // A plain cast: a number read back from a file is a long or a double, so Get<int> on
            // it throws InvalidCastException, whereas Parse converts between numeric types.
            return (T)_data[key];
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        public Task SaveAsync() => ParseClient.Done(Save);

        internal void Save()
        {
            string folder = ParseClient.StorageFolder(ClassName);
            if (ObjectId == null)
            {
                int n = Directory.GetFiles(folder, "*.json").Length + 1;
                while (File.Exists(Path.Combine(folder, n.ToString("D10") + ".json")))
                    n++;
                ObjectId = n.ToString("D10");
            }
            JsonObject json = new JsonObject();
            foreach (KeyValuePair<string, object> pair in _data)
                json[pair.Key] = ToJson(pair.Value);
            // Only _data is written, so the ACL and a ParseRole's Users relation are never stored,
            // unlike Parse, which saves both with the object.
            File.WriteAllText(Path.Combine(folder, ObjectId + ".json"), json.ToJsonString());
        }

        static JsonNode ToJson(object value)
        {
            if (value == null)
                return null;
            ParseObject pointer = value as ParseObject;
            if (pointer != null)
            {
                if (pointer.ObjectId == null)
                    pointer.Save();
                return new JsonObject { ["__type"] = "Pointer", ["className"] = pointer.ClassName, ["objectId"] = pointer.ObjectId };
            }
            ParseFile file = value as ParseFile;
            if (file != null)
            {
                if (file.Url == null)
                    file.Save();
                return new JsonObject { ["__type"] = "File", ["name"] = file.Name, ["url"] = file.Url.AbsoluteUri };
            }
            if (value is string) return JsonValue.Create((string)value);
            if (value is bool) return JsonValue.Create((bool)value);
            if (value is int) return JsonValue.Create((int)value);
            if (value is long) return JsonValue.Create((long)value);
            if (value is float) return JsonValue.Create((float)value);
            if (value is double) return JsonValue.Create((double)value);
            // Lists, dictionaries, dates and any other type are stored as their ToString text,
            // where Parse encodes them as structured JSON values.
            return JsonValue.Create(value.ToString());
        }

        internal static ParseObject Load(string className, string objectId)
        {
            string path = Path.Combine(ParseClient.StorageFolder(className), objectId + ".json");
            if (!File.Exists(path))
                return null;
            ParseObject result = Create(className, objectId);
            JsonObject json = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            foreach (KeyValuePair<string, JsonNode> pair in json)
                result._data[pair.Key] = FromJson(pair.Value);
            return result;
        }

        static ParseObject Create(string className, string objectId)
        {
            ParseObject result = className == ParseUser.UserClassName ? new ParseUser() : new ParseObject(className);
            result.ObjectId = objectId;
            return result;
        }

        static object FromJson(JsonNode node)
        {
            if (node == null)
                return null;
            JsonObject obj = node as JsonObject;
            if (obj != null)
            {
                string type = (string)obj["__type"];
                if (type == "Pointer")
                {
                    string className = (string)obj["className"];
                    string objectId = (string)obj["objectId"];
                    // A pointer comes back with its saved fields already loaded, whereas Parse
                    // returns pointed-to objects unfetched.
                    return Load(className, objectId) ?? Create(className, objectId);
                }
                if (type == "File")
                    return new ParseFile((string)obj["name"], new Uri((string)obj["url"]));
                return obj.ToJsonString();
            }
            JsonValue value = node.AsValue();
            switch (value.GetValueKind())
            {
                case JsonValueKind.String: return value.GetValue<string>();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    long l;
                    if (value.TryGetValue(out l)) return l;
                    return value.GetValue<double>();
                default: return value.ToJsonString();
            }
        }

        internal bool Matches(string key, object value)
        {
            object stored;
            _data.TryGetValue(key, out stored);
            if (value == null || stored == null)
                return value == null && stored == null;
            ParseObject a = value as ParseObject;
            ParseObject b = stored as ParseObject;
            if (a != null || b != null)
                return a != null && b != null && a.ObjectId != null && a.ClassName == b.ClassName && a.ObjectId == b.ObjectId;
            // Values are compared as invariant strings, so 1 matches 1L and also the string "1",
            // which a Parse server would not match.
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) == Convert.ToString(stored, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string _className;
        readonly List<KeyValuePair<string, object>> _conditions = new List<KeyValuePair<string, object>>();

        internal ParseQuery(string className)
        {
            _className = className;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            ParseQuery<T> query = new ParseQuery<T>(_className);
            query._conditions.AddRange(_conditions);
            query._conditions.Add(new KeyValuePair<string, object>(key, value));
            return query;
        }

        // The first stored object (by id) that meets every condition, or null.
        public Task<T> FirstAsync()
        {
            return ParseClient.Done(() =>
            {
                string[] files = Directory.GetFiles(ParseClient.StorageFolder(_className), "*.json");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    ParseObject candidate = ParseObject.Load(_className, Path.GetFileNameWithoutExtension(file));
                    if (candidate is T found && _conditions.TrueForAll(c => candidate.Matches(c.Key, c.Value)))
                        return found;
                }
                // No match gives null here, whereas Parse's FirstAsync fails with an
                // object-not-found error.
                return null;
            });
        }
    }

    public class ParseACL
    {
        public ParseACL()
        {
        }

        /// <summary>
        /// The owner is ignored and no access is granted, whereas Parse gives that user read and
        /// write access.
        /// </summary>
        public ParseACL(ParseUser owner)
        {
        }

        public bool PublicReadAccess { get; set; }
        public bool PublicWriteAccess { get; set; }
    }

    public class ParseRelation<T> where T : ParseObject
    {
        readonly List<T> _items = new List<T>();

        public void Add(T item)
        {
            _items.Add(item);
        }
    }

    public class ParseRole : ParseObject
    {
        readonly ParseRelation<ParseUser> _users = new ParseRelation<ParseUser>();

        public ParseRole(string name, ParseACL acl) : base("_Role")
        {
            this["name"] = name;
            ACL = acl;
        }

        public ParseRelation<ParseUser> Users { get { return _users; } }
    }
}
