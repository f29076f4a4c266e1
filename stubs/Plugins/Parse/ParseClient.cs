// Stand-in for Parse's ParseClient and ParseInitializeBehaviour: there is no server, data stays under persistentDataPath/Parse.
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
    public static class ParseClient
    {
        public static void Initialize(string applicationId, string dotnetKey)
        {
        }

        // There is no server: every call's task is already finished, with the work's result or its exception.
        internal static Task<T> Done<T>(Func<T> work)
        {
            try { return Task.FromResult(work()); }
            catch (Exception e) { return Task.FromException<T>(e); }
        }

        internal static Task Done(Action work) => Done(() => { work(); return true; });

        internal static string StorageFolder(string sub)
        {
            string path = Path.Combine(Path.Combine(Application.persistentDataPath, "Parse"), sub);
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public class ParseInitializeBehaviour : MonoBehaviour
    {
        public string applicationID;
        public string dotnetKey;
    }
}
