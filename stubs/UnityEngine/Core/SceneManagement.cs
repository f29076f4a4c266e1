// Stand-in for Unity's UnityEngine.SceneManagement: scenes are builders registered by the host/tests, loaded by running them.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        internal SceneManager.SceneData data => SceneManager.Data(m_Handle);
        public string name => data?.name;
    }

    public class SceneManager
    {
        internal class SceneData { public int handle; public string name; }

        const int DontDestroyHandle = -1;
        static readonly List<string> s_BuildNames = new List<string>();
        static readonly Dictionary<string, System.Action> s_Builders = new Dictionary<string, System.Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly SceneData s_DontDestroy = new SceneData { handle = DontDestroyHandle, name = "DontDestroyOnLoad" };
        static SceneData s_Active;        // always one of s_Loaded
        static SceneData s_Building;
        static int s_NextHandle = 1;

        class PendingLoad { public string name; public LoadSceneMode mode; public AsyncOperation op; }
        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();

        static SceneManager() { ResetState(); }

        // Host/test API: registers a scene by name; its build index is the registration order.
        public static void RegisterScene(string name, System.Action build)
        {
            if (!s_Builders.ContainsKey(name)) s_BuildNames.Add(name);
            s_Builders[name] = build;
        }

        internal static void ResetState()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = NewDefault();
            s_Building = null;
        }

        internal static SceneData Data(int handle)
        {
            if (handle == DontDestroyHandle) return s_DontDestroy;
            foreach (SceneData d in s_Loaded) if (d.handle == handle) return d;
            return null;
        }

        internal static int HandleForNewObject() => (s_Building ?? s_Active).handle;

        internal static void MoveToDontDestroy(GameObject root) => EngineLoop.SetSceneRecursive(root, DontDestroyHandle);

        public static Scene GetActiveScene() => new Scene(s_Active.handle);
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in s_Loaded) if (d.name == name) return new Scene(d.handle);
            return new Scene(int.MinValue);
        }

        static string NameOf(int buildIndex) => buildIndex >= 0 && buildIndex < s_BuildNames.Count ? s_BuildNames[buildIndex] : null;

        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            if (name == null || !s_Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (SceneManager.RegisterScene)");
                return null;
            }
            var p = new PendingLoad { name = name, mode = mode, op = new AsyncOperation() };
            s_Pending.Add(p);
            return p.op;
        }

        // Runs at the start of each frame: loads requested last frame are built now.
        internal static void ProcessPendingLoads()
        {
            foreach (PendingLoad p in s_Pending.ToArray())
            {
                if (!p.op.allowSceneActivation) continue;
                s_Pending.Remove(p);
                Build(p.name, p.mode);
                p.op.m_IsDone = true;
            }
        }

        static void Build(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in new List<GameObject>(EngineLoop.LiveGameObjects()))
                    if (go.sceneHandle != DontDestroyHandle && go.transform.parent == null) EngineLoop.DestroyNow(go);
                s_Loaded.Clear();
            }
            var data = new SceneData { handle = s_NextHandle++, name = name };
            s_Loaded.Add(data);
            if (mode == LoadSceneMode.Single) s_Active = data;
            SceneData previous = s_Building;
            s_Building = data;
            EngineLoop.deferActivation++;
            try { s_Builders[name](); }
            catch (System.Exception e) { Debug.LogException(e); }
            finally { EngineLoop.deferActivation--; s_Building = previous; }
            if (EngineLoop.deferActivation == 0) EngineLoop.ActivateDeferred();
        }

        public static bool UnloadScene(string sceneName) => Unload(GetSceneByName(sceneName).data);

        // The scene leaves the loaded list at once; its objects are destroyed at the end of the frame.
        static bool Unload(SceneData d)
        {
            if (d == null || d == s_DontDestroy || !s_Loaded.Contains(d)) return false;
            foreach (GameObject go in new List<GameObject>(EngineLoop.LiveGameObjects()))
                if (go.sceneHandle == d.handle && go.transform.parent == null) Object.Destroy(go);
            s_Loaded.Remove(d);
            // Unloading the last loaded scene succeeds here: an empty unnamed scene with handle 0
            // is made and becomes active. Unity refuses to unload the only loaded scene.
            if (s_Active == d) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : NewDefault();
            return true;
        }

        // The unnamed scene objects belong to when no scene is loaded.
        static SceneData NewDefault()
        {
            var d = new SceneData { handle = 0, name = "" };
            s_Loaded.Add(d);
            return d;
        }
    }
}
