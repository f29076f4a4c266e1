// Stand-in for Unity's player loop: frame stepping, object lifecycle messages, activation and destruction (driven by the host and tests).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static bool quitRequested;

        internal static bool inStep;
        internal static int creatingAssets;      // > 0: new GameObjects are assets (Resources loader, clone building)
        internal static int deferActivation;     // > 0: new live objects wait for ActivateDeferred (scene builders)

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<GameObject> s_Deferred = new List<GameObject>();
        class PendingDestroy { public Object obj; public double time; }
        static readonly List<PendingDestroy> s_PendingDestroy = new List<PendingDestroy>();

        // ---- Public driving API ----

        public static void Reset(string persistentDataPath = null)
        {
            for (int pass = 0; pass < 10 && s_GameObjects.Exists(g => !g.m_Destroyed); pass++)
                foreach (GameObject go in s_GameObjects.ToArray())
                    if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            s_GameObjects.Clear();
            s_Components.Clear();
            s_Deferred.Clear();
            s_PendingDestroy.Clear();
            creatingAssets = 0;
            deferActivation = 0;
            inStep = false;
            CoroutineRunner.ResetState();
            SceneManagement.SceneManager.ResetState();
            Resources.ResetState();
            Time.ResetState();
            quitRequested = false;
            if (persistentDataPath != null) Application.SetPersistentDataPath(persistentDataPath);
            Input.ResetState();
            PlayerPrefs.ResetState();
            Physics2D.InternalReset();
            RenderingAudioServicesState.ResetState();
            EventSystems.PointerSimulator.ResetState();
        }

        public static void Step()
        {
            inStep = true;
            try
            {
                Time.BeginFrame();
                Input.InternalBeginFrame();
                SceneManagement.SceneManager.ProcessPendingLoads();
                RunStarts();
                while (Time.BeginFixedStep())
                {
                    try
                    {
                        RunStarts();
                        SendToBehaviours("FixedUpdate", true);
                        Physics2D.InternalStep();
                        CoroutineRunner.Resume(CoroutineRunner.Phase.Fixed);
                    }
                    finally { Time.EndFixedStep(); }
                }
                RunStarts();
                SendToBehaviours("Update", true);
                CoroutineRunner.ProcessInvokes();
                CoroutineRunner.Resume(CoroutineRunner.Phase.Update);
                SendToBehaviours("LateUpdate", true);
                SendPreCull();
                // End-of-frame coroutines resume here with nothing rendered before them, unlike
                // Unity, which resumes them after cameras and GUI have rendered.
                CoroutineRunner.Resume(CoroutineRunner.Phase.EndOfFrame);
                ProcessPendingDestroys();
                Time.frameCount++;
            }
            finally { inStep = false; }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }

        public static void RunSeconds(float unscaledSeconds)
        {
            int n = (int)System.Math.Ceiling(unscaledSeconds / Time.FrameDuration - 1e-4);
            RunFrames(n);
        }

        public static void SendApplicationPause(bool paused) => SendToBehaviours("OnApplicationPause", false, paused);
        public static void SendApplicationQuit() => SendToBehaviours("OnApplicationQuit", false);

        // ---- Registry ----

        internal static void RegisterLive(GameObject go)
        {
            s_GameObjects.Add(go);
            go.sceneHandle = SceneManagement.SceneManager.HandleForNewObject();
            if (deferActivation > 0) s_Deferred.Add(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < s_GameObjects.Count; i++)
                if (!s_GameObjects[i].m_Destroyed) yield return s_GameObjects[i];
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            for (int i = 0; i < s_Components.Count; i++)
                if (!s_Components[i].m_Destroyed) yield return s_Components[i];
        }

        internal static int RootSiblingIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject go in LiveGameObjects())
            {
                if (go.transform.parent != null || go.sceneHandle != t.gameObject.sceneHandle) continue;
                if (go == t.gameObject) return i;
                i++;
            }
            return 0;
        }

        internal static void SetSceneRecursive(GameObject go, int handle)
        {
            foreach (GameObject g in Tree(go)) g.sceneHandle = handle;
        }

        // Turns a tree built as an asset (clone) into live objects, then activates it unless a scene builder runs.
        internal static void MakeLive(GameObject root, int? sceneHandle)
        {
            foreach (GameObject go in Tree(root))
            {
                go.isAsset = false;
                RegisterLive(go);
                if (sceneHandle.HasValue) go.sceneHandle = sceneHandle.Value;
                foreach (Component c in go.m_Components) s_Components.Add(c);
            }
            if (deferActivation == 0) RefreshHierarchy(root);
        }

        // The object and all below it, depth first, each parent before its children.
        static List<GameObject> Tree(GameObject go, List<GameObject> into = null)
        {
            into = into ?? new List<GameObject>();
            into.Add(go);
            foreach (Transform c in go.transform.m_Children) Tree(c.gameObject, into);
            return into;
        }

        // Sends Awake/OnEnable to everything a scene builder made, in creation order.
        internal static void ActivateDeferred()
        {
            GameObject[] list = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (GameObject go in list)
                if (!go.m_Destroyed) RefreshOwn(go);
        }

        // ---- Components and activation ----

        internal static Component AddComponent(GameObject go, System.Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component type");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = go.transform;
                if (type.IsInstanceOfType(old)) return old;
                var t = (Transform)System.Activator.CreateInstance(type, true);
                old.CopyInto(t);
                t.AttachTo(go);
                go.m_Components[0] = t;
                go.ReplaceTransform(t);
                old.m_Destroyed = true;
                if (!go.isAsset) s_Components.Add(t);
                return t;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (System.Type req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
            var comp = (Component)System.Activator.CreateInstance(type, true);
            comp.AttachTo(go);
            go.m_Components.Add(comp);
            if (!go.isAsset)
            {
                s_Components.Add(comp);
                if (!IsDeferred(go)) RefreshComponent(comp);
            }
            return comp;
        }

        static bool IsDeferred(GameObject go) => deferActivation > 0 && s_Deferred.Contains(go);

        // Brings one component's messages in line with its state: Awake once active, OnEnable/OnDisable on changes.
        internal static void RefreshComponent(Component c)
        {
            GameObject go = c.gameObject;
            if (go == null || go.isAsset || c.m_Destroyed || go.m_Destroyed || IsDeferred(go)) return;
            bool active = go.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                MessageDispatch.SendToObject(c, "Awake");
                if (c.m_Destroyed) return;
                active = go.activeInHierarchy;
            }
            if (c is Behaviour b)
            {
                bool should = active && b.m_Enabled;
                if (should && !b.m_EnabledSent) { b.m_EnabledSent = true; MessageDispatch.SendToObject(b, "OnEnable"); }
                else if (!should && b.m_EnabledSent) { b.m_EnabledSent = false; MessageDispatch.SendToObject(b, "OnDisable"); }
            }
            if (!go.activeInHierarchy && c is MonoBehaviour mb) CoroutineRunner.StopAll(mb);
        }

        static void RefreshOwn(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (go.isAsset || go.m_Destroyed) return;
            foreach (GameObject g in Tree(go)) if (!g.m_Destroyed) RefreshOwn(g);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                for (int i = 0; i < s_Components.Count; i++)
                {
                    if (!(s_Components[i] is Behaviour b) || b.m_Started || !b.m_EnabledSent || b.m_Destroyed) continue;
                    b.m_Started = true;
                    any = true;
                    MessageDispatch.SendToObject(b, "Start");
                }
                if (!any) return;
            }
        }

        // To enabled Behaviours present when the call starts; the frame's messages only to started ones.
        static void SendToBehaviours(string message, bool startedOnly, params object[] args)
        {
            int n = s_Components.Count;
            for (int i = 0; i < n && i < s_Components.Count; i++)
            {
                if (!(s_Components[i] is Behaviour b) || !b.m_EnabledSent || b.m_Destroyed || (startedOnly && !b.m_Started)) continue;
                MessageDispatch.SendToObject(b, message, args);
            }
        }

        static void SendPreCull()
        {
            int n = s_Components.Count;
            for (int i = 0; i < n && i < s_Components.Count; i++)
            {
                if (!(s_Components[i] is Camera cam) || cam.m_Destroyed || !cam.m_EnabledSent) continue;
                foreach (Component c in cam.gameObject.m_Components.ToArray())
                    if (c is Behaviour b && b.m_EnabledSent && !b.m_Destroyed) MessageDispatch.SendToObject(b, "OnPreCull");
            }
        }

        // ---- Destruction ----

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj == null) return;
            s_PendingDestroy.Add(new PendingDestroy { obj = obj, time = Time.exactTime + delay });
        }

        static void ProcessPendingDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = s_PendingDestroy.FindAll(p => p.time <= Time.exactTime + 1e-9);
                if (due.Count == 0) break;
                s_PendingDestroy.RemoveAll(p => due.Contains(p));
                foreach (PendingDestroy p in due) DestroyNow(p.obj);
            }
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) { DestroyGameObject(go); return; }
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
            if (obj is Component c)
            {
                if (c is Behaviour b && b.m_EnabledSent) { b.m_EnabledSent = false; MessageDispatch.SendToObject(b, "OnDisable"); }
                if (c.m_Awoken) MessageDispatch.SendToObject(c, "OnDestroy");
                c.gameObject?.m_Components.Remove(c);
                Kill(c);
                return;
            }
            if (obj is ScriptableObject)
            {
                MessageDispatch.SendToObject(obj, "OnDisable");
                MessageDispatch.SendToObject(obj, "OnDestroy");
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = Tree(go);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is Behaviour b && b.m_EnabledSent && !b.m_Destroyed) { b.m_EnabledSent = false; MessageDispatch.SendToObject(b, "OnDisable"); }
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed) { MessageDispatch.SendToObject(c, "OnDestroy"); }
            go.transform.m_Parent?.m_Children.Remove(go.transform);
            go.transform.m_Parent = null;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) Kill(c);
                g.m_Destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { CoroutineRunner.StopAll(mb); CoroutineRunner.CancelInvoke(mb, null); }
        }
    }
}
