// Stand-in for Unity's Instantiate: deep clone of a GameObject tree (or asset object) with serialized fields copied and in-tree references remapped.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        static readonly Assembly CoreLib = typeof(object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new System.ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var copy = (Object)System.Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyObjectFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.SendCreated();
                return copy;
            }

            GameObject root;
            var pairs = new List<KeyValuePair<Component, Component>>();
            EngineLoop.creatingAssets++;
            try { root = CloneTree(srcRoot, map, pairs); }
            finally { EngineLoop.creatingAssets--; }
            foreach (var p in pairs) CopyObjectFields(p.Key, p.Value, map);
            root.name = srcRoot.name + "(Clone)";

            Transform t = root.transform, src = srcRoot.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldSpace) { t.position = src.position; t.rotation = src.rotation; }
            }
            else
            {
                t.m_LocalPosition = src.position;
                t.m_LocalRotation = src.rotation;
            }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }

            EngineLoop.MakeLive(root, parent != null ? parent.gameObject.sceneHandle : (int?)null);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                if (c is Transform st)
                {
                    if (st.GetType() != typeof(Transform)) EngineLoop.AddComponent(go, st.GetType());
                    Transform dt = go.transform;
                    dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
                    map[c] = dt;
                    if (st.GetType() != typeof(Transform)) pairs.Add(new KeyValuePair<Component, Component>(st, dt));
                    continue;
                }
                var nc = (Component)System.Activator.CreateInstance(c.GetType(), true);
                nc.AttachTo(go);
                go.m_Components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static bool IsCore(System.Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
            || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(object)
            || t == typeof(System.ValueType);

        static void CopyObjectFields(Object src, Object dst, Dictionary<object, object> map)
        {
            CopyFields(src, dst, map);
            if (src is Behaviour sb && dst is Behaviour db) db.m_Enabled = sb.m_Enabled;
        }

        // Copies the fields ShouldCopy admits, declared below the core types, cloning their values.
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (System.Type t = src.GetType(); t != null && !IsCore(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (ShouldCopy(f)) f.SetValue(dst, CloneValue(f.GetValue(src), map));
        }

        static bool ShouldCopy(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(System.NonSerializedAttribute), false)) return false;
            if (typeof(System.Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == EngineAssembly) return true;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(System.Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Only the element type is tested, so jagged arrays and lists of lists pass here and
            // get cloned. Unity's serializer skips such nested containers, so Unity's Instantiate
            // would leave those fields unset.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.Assembly == CoreLib) return false;
            if (t.Assembly == EngineAssembly) return true;
            return System.Attribute.IsDefined(t, typeof(System.SerializableAttribute), false) && !t.IsAbstract;
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            // A null field stays null in the clone. Unity's serializer instead turns a null array
            // or list field into an empty one, and a null field of a serializable class into a new
            // default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            System.Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is System.Delegate) return null;
            // A source object reached from several fields is copied once through the map, so the
            // clone's fields still share one copy and cycles end. Without SerializeReference,
            // Unity's serializer gives each field its own copy.
            if (!t.IsValueType && map.TryGetValue(v, out object seen)) return seen;
            if (t.IsArray)
            {
                var src = (System.Array)v;
                var arr = System.Array.CreateInstance(t.GetElementType(), src.Length);
                map[v] = arr;
                for (int i = 0; i < src.Length; i++) arr.SetValue(CloneValue(src.GetValue(i), map), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)System.Activator.CreateInstance(t);
                map[v] = list;
                foreach (object item in (IList)v) list.Add(CloneValue(item, map));
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dict = (IDictionary)System.Activator.CreateInstance(t);
                map[v] = dict;
                foreach (DictionaryEntry e in (IDictionary)v) dict[CloneValue(e.Key, map)] = CloneValue(e.Value, map);
                return dict;
            }
            if (t.Assembly == CoreLib) return v;
            bool engine = t.Assembly == EngineAssembly;
            if (!engine && !System.Attribute.IsDefined(t, typeof(System.SerializableAttribute), false)) return v;
            object copy = t.IsValueType ? v : (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null
                ? System.Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t));
            if (!t.IsValueType) map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
