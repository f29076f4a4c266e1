// Stand-in for Unity's Application (UnityEngine.CoreModule), all but scene loading (Core/): the globals of an Android phone's player.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        XBOX360 = 10,
        PS3 = 9,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        TizenPlayer = 23,
        PSP2 = 24,
        PS4 = 25,
        XboxOne = 27,
        SamsungTVPlayer = 28,
        WiiU = 30,
        tvOS = 31
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hugarian = Hungarian
    }

    public static partial class Application
    {
        static string persistentPath;

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null) SetPersistentDataPath(null);
                return persistentPath;
            }
        }

        // The folder is made when set, as Unity's always exists; null or empty: a "game-data" folder in the temp folder.
        public static void SetPersistentDataPath(string path)
        {
            persistentPath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(path) ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data") : path);
            System.IO.Directory.CreateDirectory(persistentPath);
        }

        /// <summary>
        /// Always Android here, whatever the host; Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        /// <summary>
        /// Unity reads this from the device and it cannot be set; here it starts NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static void Quit() { EngineLoop.quitRequested = true; }
        /// <summary>
        /// Only logs the address here; Unity asks the system to open it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }
}
