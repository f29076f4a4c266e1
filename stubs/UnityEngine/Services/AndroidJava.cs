// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject (UnityEngine.AndroidJNIModule): a plain device stand-in.
// It keeps its Java class name and logs each call with its arguments; a call asking for an object gets a new
// stand-in named after the call, and a string static field answers its own name.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(Log(methodName, args), methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(Log(methodName, args), methodName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(className + "." + fieldName, fieldName); }

        public override string ToString() { return className; }

        string Log(string methodName, object[] args)
        {
            string call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
            Debug.Log("AndroidJava: " + call);
            return call;
        }

        static T Answer<T>(string call, string name)
        {
            return (T)(typeof(T) == typeof(string) ? name : (object)new AndroidJavaObject(call));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
