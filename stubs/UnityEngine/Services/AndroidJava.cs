// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject (UnityEngine.AndroidJNIModule): this is not Android, so every use throws as Unity does off Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("AndroidJavaObject is only available on Android (" + className + ")");
        }

        public void Call(string methodName, params object[] args) => throw new Exception("AndroidJavaObject is only available on Android");
        public T Call<T>(string methodName, params object[] args) => throw new Exception("AndroidJavaObject is only available on Android");
        public T GetStatic<T>(string fieldName) => throw new Exception("AndroidJavaObject is only available on Android");
        public T CallStatic<T>(string methodName, params object[] args) => throw new Exception("AndroidJavaObject is only available on Android");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
