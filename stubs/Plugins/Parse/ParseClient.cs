// Stand-in for Parse's ParseClient and ParseInitializeBehaviour: keeps the application id; there is no server, data stays under persistentDataPath/Parse.
using System.IO;
using UnityEngine;

namespace Parse
{
    public static class ParseClient
    {
        public static string ApplicationId { get; private set; }

        public static void Initialize(string applicationId, string dotnetKey)
        {
            ApplicationId = applicationId;
        }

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
