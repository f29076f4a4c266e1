// Stand-in for Unity's WWW (UnityEngine.UnityWebRequestWWWModule): no network; file:// URLs are read at once, others end with an error.
using System;
using System.Collections;

namespace UnityEngine
{
    public class WWW : IEnumerator, IDisposable
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public WWW(string url)
        {
            this.url = url;
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) bytes = System.IO.File.ReadAllBytes(uri.LocalPath);
                else error = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (error != null) Debug.Log("WWW " + url + ": " + error);
        }

        // As a coroutine value it is already done.
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => false;
        void IEnumerator.Reset() { }
        public void Dispose() { }
    }
}
