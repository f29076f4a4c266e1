// Stand-in for Unity's Material and Shader (UnityEngine.CoreModule): named shader and property values kept; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!shaders.TryGetValue(name, out var s) || s == null)
                shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            if (!propertyIds.TryGetValue(name, out int id))
                propertyIds[name] = id = propertyIds.Count + 1;
            return id;
        }

        internal static string PropertyName(int id)
        {
            foreach (var kv in propertyIds)
                if (kv.Value == id) return kv.Key;
            return "#" + id;
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        internal Renderer instanceOwner;
        private Dictionary<string, object> values = new Dictionary<string, object>();
        private HashSet<string> keywords = new HashSet<string>();

        public Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            values = new Dictionary<string, object>(source.values);
            keywords = new HashSet<string>(source.keywords);
        }

        private T Get<T>(string name, T fallback) => values.TryGetValue(name, out var v) && v is T t ? t : fallback;

        // Unity answers true for the properties the shader declares; this stand-in knows no shader source,
        // so a property counts once it has been set, and the usual main ones always exist.
        public bool HasProperty(string name) => values.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        public bool HasProperty(int id) => HasProperty(Shader.PropertyName(id));

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) => values[name] = value;
        public void SetColor(int id, Color value) => SetColor(Shader.PropertyName(id), value);
        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int id) => GetColor(Shader.PropertyName(id));
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.PropertyName(id), value);
        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int id) => GetFloat(Shader.PropertyName(id));
        public void SetInt(string name, int value) => values[name] = (float)value;
        public void SetInt(int id, int value) => SetInt(Shader.PropertyName(id), value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => GetInt(Shader.PropertyName(id));
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public void SetVector(int id, Vector4 value) => SetVector(Shader.PropertyName(id), value);
        public Vector4 GetVector(string name) => Get(name, new Vector4(0f, 0f, 0f, 0f));
        public Vector4 GetVector(int id) => GetVector(Shader.PropertyName(id));
        public void SetTexture(string name, Texture value) => values[name] = value;
        public void SetTexture(int id, Texture value) => SetTexture(Shader.PropertyName(id), value);
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public Texture GetTexture(int id) => GetTexture(Shader.PropertyName(id));
        public void SetTextureOffset(string name, Vector2 value) => values[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", new Vector2(0f, 0f));
        public void SetTextureScale(string name, Vector2 value) => values[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", new Vector2(1f, 1f));

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool SetPass(int pass) => true;
    }
}
