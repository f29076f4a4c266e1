// Stand-in for Unity's AudioListener (UnityEngine.AudioModule): global volume and pause kept as state.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
