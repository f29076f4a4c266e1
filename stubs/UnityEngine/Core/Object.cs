// Stand-in for Unity's UnityEngine.Object (UnityEngine.CoreModule): name, instance id, destroyed-equals-null, Instantiate/Destroy/Find.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Instance IDs here count up from 1 for every object, assets and clones alike, while Unity
        /// gives objects created at runtime negative IDs.
        /// </summary>
        static int nextInstanceId = 1;
        readonly int m_InstanceID = nextInstanceId++;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public int GetInstanceID() => m_InstanceID;

        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) { Object o = other as Object; if (other != null && (object)o == null) return false; return this == o; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => ObjectCloner.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)ObjectCloner.Clone(original, null, false, null, null);

        public static void Destroy(Object obj) => EngineLoop.DestroyLater(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineLoop.DestroyLater(obj, t);
        public static void DestroyObject(Object obj) => EngineLoop.DestroyLater(obj, 0f);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            SceneManagement.SceneManager.MoveToDontDestroy(go.transform.root.gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }
        public static Object[] FindObjectsOfType(System.Type type)
        {
            var result = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
                foreach (GameObject go in EngineLoop.LiveGameObjects())
                    if (go.activeInHierarchy) result.Add(go);
            foreach (Component c in EngineLoop.LiveComponents())
                if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) result.Add(c);
            return result.ToArray();
        }
    }
}
