// Stand-in for Unity's SystemInfo and QualitySettings (UnityEngine.CoreModule): fixed device facts and kept quality values.
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static int systemMemorySize => 8192;
        public static int graphicsShaderLevel => 50;
    }

    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
    }
}
