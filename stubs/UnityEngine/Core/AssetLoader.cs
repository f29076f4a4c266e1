// Stand-in for Unity's asset deserialisation: builds assets and prefab trees from the project's JSON asset files (System.Text.Json).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, System.Type> s_Types = new Dictionary<string, System.Type>();

        class Context { public string path; public GameObject root; }

        internal static Object Load(string file, string path, System.Action<Object> register)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                JsonElement e = doc.RootElement;
                var ctx = new Context { path = path };
                string defaultName = path.Substring(path.LastIndexOf('/') + 1);
                bool prefab = e.TryGetProperty("components", out _) || e.TryGetProperty("children", out _) || !e.TryGetProperty("type", out _);
                if (!prefab)
                {
                    System.Type type = ResolveType(e.GetProperty("type").GetString());
                    if (type == null || !typeof(Object).IsAssignableFrom(type)) { Debug.LogError("Resources: " + path + ": unknown asset type " + e.GetProperty("type").GetString()); return null; }
                    var asset = (Object)System.Activator.CreateInstance(type, true);
                    asset.name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
                    register(asset);
                    if (e.TryGetProperty("fields", out JsonElement fields)) SetFields(asset, fields, ctx);
                    (asset as ScriptableObject)?.SendCreated();
                    return asset;
                }
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root;
                EngineLoop.creatingAssets++;
                try { root = BuildGameObject(e, defaultName, null, pending); }
                finally { EngineLoop.creatingAssets--; }
                ctx.root = root;
                register(root);
                foreach (var p in pending) SetFields(p.Key, p.Value, ctx);
                return root;
            }
        }

        static GameObject BuildGameObject(JsonElement e, string defaultName, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName);
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("active", out JsonElement active)) go.m_ActiveSelf = active.GetBoolean();
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            var claimed = new HashSet<Component>();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement ce in comps.EnumerateArray())
                {
                    string typeName = ce.GetProperty("type").GetString();
                    System.Type type = ResolveType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Resources: unknown component type " + typeName); continue; }
                    Component c = go.m_Components.Find(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                    if (c == null) continue;
                    claimed.Add(c);
                    if (ce.TryGetProperty("fields", out JsonElement f)) pending.Add(new KeyValuePair<Component, JsonElement>(c, f));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement ch in children.EnumerateArray()) BuildGameObject(ch, "GameObject", go.transform, pending);
            return go;
        }

        internal static System.Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (s_Types.TryGetValue(name, out System.Type t)) return t;
            t = Search(name);
            if (t == null && LoadReferencedAssemblies()) t = Search(name);
            if (t != null) s_Types[name] = t;
            return t;
        }

        static System.Type Search(string name)
        {
            foreach (Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                System.Type t = a.GetType(name, false);
                if (t != null) return t;
            }
            return null;
        }

        // Assemblies load lazily: bring in everything the loaded ones reference (e.g. Plugins). True if any was new.
        static bool LoadReferencedAssemblies()
        {
            bool any = false;
            var known = new HashSet<string>();
            foreach (Assembly a in System.AppDomain.CurrentDomain.GetAssemblies()) known.Add(a.GetName().Name);
            foreach (Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                {
                    if (known.Contains(r.Name)) continue;
                    known.Add(r.Name);
                    try { Assembly.Load(r); any = true; } catch (System.Exception) { }
                }
            return any;
        }

        static void SetFields(object target, JsonElement fields, Context ctx)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
                if (!SetMember(target, p.Name, p.Value, ctx))
                    Debug.LogWarning("Resources: " + ctx.path + ": no field '" + p.Name + "' on " + target.GetType().FullName);
        }

        static bool SetMember(object target, string name, JsonElement value, Context ctx)
        {
            System.Type type = target.GetType();
            FieldInfo field = null;
            for (System.Type t = type; t != null && field == null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (f.Name == name && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) { field = f; break; }
            for (System.Type t = type; t != null && field == null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (FormerlyNamed(f, name)) { field = f; break; }
            if (field != null)
            {
                field.SetValue(target, Convert(value, field.FieldType, field.GetValue(target), ctx));
                return true;
            }
            // Public writable properties are set when no field matches, unlike Unity's serializer,
            // which stores and restores fields only.
            PropertyInfo prop = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0)
            {
                object current = prop.CanRead ? prop.GetValue(target) : null;
                prop.SetValue(target, Convert(value, prop.PropertyType, current, ctx));
                return true;
            }
            return false;
        }

        static bool FormerlyNamed(FieldInfo f, string name)
        {
            foreach (Serialization.FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(Serialization.FormerlySerializedAsAttribute), false))
                if (a.oldName == name) return true;
            return false;
        }

        static object Convert(JsonElement v, System.Type t, object current, Context ctx)
        {
            System.Type nullable = System.Nullable.GetUnderlyingType(t);
            if (nullable != null) t = nullable;
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? System.Activator.CreateInstance(t) : null;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return ConvertEvent(v, t, current, ctx);
            switch (v.ValueKind)
            {
                case JsonValueKind.String:
                {
                    string s = v.GetString();
                    if (t == typeof(string) || t == typeof(object) && !IsRef(s)) return s;
                    if (IsRef(s) && (typeof(Object).IsAssignableFrom(t) || t.IsInterface || t == typeof(object))) return ResolveRef(s, t == typeof(object) ? typeof(Object) : t, ctx);
                    if (t.IsEnum) return System.Enum.Parse(t, s, true);
                    if (t == typeof(char)) return s.Length > 0 ? s[0] : '\0';
                    return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
                }
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) || t == typeof(object) ? (object)v.GetBoolean() : System.Convert.ChangeType(v.GetBoolean(), t);
                case JsonValueKind.Number:
                {
                    if (t.IsEnum) return System.Enum.ToObject(t, v.GetInt64());
                    if (t == typeof(object)) return v.TryGetInt32(out int iv) ? (object)iv : (float)v.GetDouble();
                    if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                        if (m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsPrimitive)
                            return m.Invoke(null, new[] { System.Convert.ChangeType(v.GetDouble(), m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
                    break;
                }
                case JsonValueKind.Array:
                {
                    if (t.IsArray)
                    {
                        System.Type et = t.GetElementType();
                        var arr = System.Array.CreateInstance(et, v.GetArrayLength());
                        int i = 0;
                        foreach (JsonElement item in v.EnumerateArray()) arr.SetValue(Convert(item, et, null, ctx), i++);
                        return arr;
                    }
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        System.Type et = t.GetGenericArguments()[0];
                        var list = (IList)System.Activator.CreateInstance(t);
                        foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, et, null, ctx));
                        return list;
                    }
                    if (t.IsValueType) return NumbersToStruct(v, t);
                    break;
                }
                case JsonValueKind.Object:
                {
                    object obj = current != null && !(current is Object) ? current : System.Activator.CreateInstance(t, true);
                    SetFields(obj, v, ctx);
                    return obj;
                }
            }
            Debug.LogWarning("Resources: " + ctx.path + ": can't convert " + v.GetRawText() + " to " + t.FullName);
            return t.IsValueType ? System.Activator.CreateInstance(t) : null;
        }

        /// <summary>
        /// References are text paths here: '@' names a Resources asset and '#' a path under the
        /// prefab root, whereas Unity's asset files refer to objects by file and asset identifiers.
        /// </summary>
        static bool IsRef(string s) => s.StartsWith("@") || s.StartsWith("#");

        // [x, y, z] and the like: a constructor taking that many numbers, else the public fields in order.
        static object NumbersToStruct(JsonElement v, System.Type t)
        {
            var nums = new List<double>();
            foreach (JsonElement item in v.EnumerateArray()) nums.Add(item.GetDouble());
            foreach (ConstructorInfo c in t.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length != nums.Count || !System.Array.TrueForAll(ps, p => p.ParameterType.IsPrimitive)) continue;
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) args[i] = System.Convert.ChangeType(nums[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
                return c.Invoke(args);
            }
            object box = System.Activator.CreateInstance(t);
            FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < fs.Length && i < nums.Count; i++) fs[i].SetValue(box, System.Convert.ChangeType(nums[i], fs[i].FieldType, CultureInfo.InvariantCulture));
            return box;
        }

        static object ResolveRef(string s, System.Type t, Context ctx)
        {
            if (s.StartsWith("@")) return Resources.Adapt(Resources.LoadAsset(s.Substring(1)), t);
            GameObject go = FindInPrefab(s, ctx);
            return go == null ? null : Resources.Adapt(go, t);
        }

        static GameObject FindInPrefab(string s, Context ctx)
        {
            if (ctx.root == null) { Debug.LogWarning("Resources: " + ctx.path + ": '" + s + "' outside a prefab"); return null; }
            string p = s.Substring(1).Trim('/');
            if (p.Length == 0) return ctx.root;
            Transform t = ctx.root.transform.Find(p);
            if (t == null) Debug.LogWarning("Resources: " + ctx.path + ": no object '" + s + "'");
            return t?.gameObject;
        }

        // [{ "target": "#Path", "method": "Name", "arg": 1, "type": "OptionalComponentType" }]
        static object ConvertEvent(JsonElement v, System.Type t, object current, Context ctx)
        {
            var ev = (Events.UnityEventBase)(current ?? System.Activator.CreateInstance(t, true));
            foreach (JsonElement call in v.EnumerateArray())
            {
                string method = call.GetProperty("method").GetString();
                Object target = null;
                if (call.TryGetProperty("target", out JsonElement te) && te.ValueKind == JsonValueKind.String)
                    target = ResolveRef(te.GetString(), typeof(Object), ctx) as Object;
                if (target is GameObject go)
                {
                    if (call.TryGetProperty("type", out JsonElement ty)) target = go.GetComponent(ResolveType(ty.GetString()));
                    else if (!HasMember(typeof(GameObject), method))
                        foreach (Component c in go.m_Components)
                            if (HasMember(c.GetType(), method)) { target = c; break; }
                }
                object arg = call.TryGetProperty("arg", out JsonElement a) ? Convert(a, typeof(object), null, ctx) : null;
                ev.AddPersistentCall(target, method, arg);
            }
            return ev;
        }

        static bool HasMember(System.Type type, string name)
        {
            for (System.Type t = type; t != null; t = t.BaseType)
                foreach (MemberInfo m in t.GetMembers(Declared))
                    if (m.Name == name && (m is MethodInfo || m is PropertyInfo)) return true;
            return false;
        }
    }
}
