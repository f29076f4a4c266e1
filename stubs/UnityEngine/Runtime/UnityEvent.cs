// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): runtime listeners plus persistent calls resolved by reflection.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [System.Serializable]
    public class PersistentCall
    {
        [SerializeField] public Object target;
        [SerializeField] public string methodName;
        [SerializeField] public bool hasArgument;
        [SerializeField] public object argument;

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] == null) { if (ps[i].ParameterType.IsValueType) return false; }
                else if (!ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            }
            return true;
        }

        static object Convert(object value, System.Type to)
        {
            if (value == null || to.IsInstanceOfType(value)) return value;
            if (to.IsEnum) return value is string s ? System.Enum.Parse(to, s) : System.Enum.ToObject(to, System.Convert.ToInt64(value));
            return System.Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture);
        }

        List<MethodInfo> Candidates(System.Type type)
        {
            var result = new List<MethodInfo>();
            for (System.Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName || m.Name == "set_" + methodName) result.Add(m);
            return result;
        }

        internal void Invoke(object[] eventArgs)
        {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            List<MethodInfo> methods = Candidates(target.GetType());
            if (hasArgument)
            {
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != 1) continue;
                    object a;
                    try { a = Convert(argument, ps[0].ParameterType); }
                    catch (System.Exception) { continue; }
                    m.Invoke(target, new[] { a });
                    return;
                }
            }
            else
            {
                if (eventArgs.Length > 0)
                    foreach (MethodInfo m in methods)
                        if (Fits(m.GetParameters(), eventArgs)) { m.Invoke(target, eventArgs); return; }
                foreach (MethodInfo m in methods)
                    if (m.GetParameters().Length == 0) { m.Invoke(target, null); return; }
            }
            Debug.LogError("UnityEvent: no method " + methodName + " on " + target.GetType().Name + " fitting the call");
        }
    }

    [System.Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [System.NonSerialized] List<System.Delegate> m_RuntimeCalls;

        internal void AddPersistentCall(Object target, string methodName, object argument)
        {
            if (m_PersistentCalls == null) m_PersistentCalls = new List<PersistentCall>();
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = argument != null, argument = argument });
        }

        internal void AddCall(System.Delegate d)
        {
            if (d == null) return;
            if (m_RuntimeCalls == null) m_RuntimeCalls = new List<System.Delegate>();
            m_RuntimeCalls.Add(d);
        }

        internal void RemoveCall(System.Delegate d)
        {
            if (d != null) m_RuntimeCalls?.Remove(d);
        }

        public void RemoveAllListeners() { m_RuntimeCalls?.Clear(); }

        protected void InvokeAll(object[] args)
        {
            if (m_PersistentCalls != null)
                foreach (PersistentCall call in m_PersistentCalls.ToArray()) call.Invoke(args);
            if (m_RuntimeCalls != null)
                foreach (System.Delegate d in m_RuntimeCalls.ToArray()) Dispatch(d, args);
        }

        protected abstract void Dispatch(System.Delegate d, object[] args);

        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Unity's UnityEvent also has RemoveListener; here a listener added this way can only be
        /// dropped with RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeAll(new object[0]);
        protected override void Dispatch(System.Delegate d, object[] args) => ((UnityAction)d)();
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
        protected override void Dispatch(System.Delegate d, object[] args) => ((UnityAction<T0>)d)((T0)args[0]);
    }

    [System.Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        /// <summary>
        /// As with the parameterless event, there is no RemoveListener here, unlike Unity.
        /// </summary>
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
        protected override void Dispatch(System.Delegate d, object[] args) => ((UnityAction<T0, T1>)d)((T0)args[0], (T1)args[1]);
    }
}
