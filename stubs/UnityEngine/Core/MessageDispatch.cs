// Stand-in for Unity's message sending (Awake, Update, SendMessage...): methods found by name through reflection, private ones too.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class MessageDispatch
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(System.Type, string, int), MethodInfo> cache = new Dictionary<(System.Type, string, int), MethodInfo>();

        // Most derived method with that name taking argCount parameters, else one taking none.
        internal static MethodInfo FindMethod(System.Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo none = null;
            for (System.Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) { found = m; break; }
                    if (n == 0 && none == null) none = m;
                }
                if (found != null) break;
            }
            found = found ?? none;
            cache[key] = found;
            return found;
        }

        // Calls the message on one object (no enabled check); a returned IEnumerator runs as a coroutine. True if a method was found.
        internal static bool SendToObject(Object target, string name, params object[] args)
        {
            if (target == null) return false;
            if (args == null) args = new object[0];
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return false;
            object[] actual = args.Length > 0 && m.GetParameters().Length > 0 ? args : null;
            object result;
            try { result = m.Invoke(target, actual); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return true; }
            catch (System.ArgumentException e) { Debug.LogException(e); return true; }
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        // Calls the message on every component of the GameObject (as GameObject.SendMessage). True if any had it.
        // A null value goes to a method taking none, else to one taking one argument.
        internal static bool SendToAll(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                bool withValue = value != null || FindMethod(c.GetType(), name, 0) == null;
                any |= SendToObject(c, name, withValue ? new[] { value } : new object[0]);
            }
            return any;
        }
    }
}
