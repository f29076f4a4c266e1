// Stand-in for Unity's MonoBehaviour and ScriptableObject (UnityEngine.CoreModule): coroutines, Invoke; asset objects.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = MessageDispatch.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = m.Invoke(this, null) as IEnumerator;
            return CoroutineRunner.Start(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(this, routine);
        public void StopCoroutine(string methodName) => CoroutineRunner.Stop(this, methodName);
        public void StopAllCoroutines() => CoroutineRunner.StopAll(this);

        public void Invoke(string methodName, float time) => CoroutineRunner.AddInvoke(this, methodName, time);
        public void CancelInvoke(string methodName) => CoroutineRunner.CancelInvoke(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(System.Type type)
        {
            var so = (ScriptableObject)System.Activator.CreateInstance(type, true);
            so.SendCreated();
            return so;
        }

        // Every new instance (created, loaded or cloned) gets Awake and OnEnable at once.
        internal void SendCreated()
        {
            MessageDispatch.SendToObject(this, "Awake");
            MessageDispatch.SendToObject(this, "OnEnable");
        }
    }
}
