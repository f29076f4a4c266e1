// Stand-in for Unity's UnityEngine.CrashLog (Unity Performance Reporting): Init is logged, nothing is reported.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string appId, string version, string userId)
        {
            Debug.Log("CrashReporting.Init " + appId + " " + version + " " + userId);
        }
    }
}
