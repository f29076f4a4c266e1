// Stand-in for Unity's Resources (UnityEngine.CoreModule): loads JSON asset files from a Resources folder, cached per path.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation { }

    public static class Resources
    {
        static string s_RootPath;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        // Folder holding the asset files; default: "Resources" next to the running program.
        public static string rootPath
        {
            get { return s_RootPath ?? Path.Combine(System.AppContext.BaseDirectory, "Resources"); }
            set { s_RootPath = value; }
        }

        internal static void ResetState() { s_Cache.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, System.Type systemTypeInstance) => Adapt(LoadAsset(path), systemTypeInstance) as Object;

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_IsDone = true };
        public static void UnloadAsset(Object assetToUnload) { }

        internal static Object LoadAsset(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string file = Path.Combine(rootPath, path + ".json");
            if (s_Cache.TryGetValue(file, out Object cached) && cached != null) return cached;
            if (!File.Exists(file)) return null;
            return AssetLoader.Load(file, path, o => s_Cache[file] = o);
        }

        // A prefab (GameObject) asked for as a component type gives its root's component.
        internal static object Adapt(Object o, System.Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) return go.GetComponent(type);
            return null;
        }
    }
}
