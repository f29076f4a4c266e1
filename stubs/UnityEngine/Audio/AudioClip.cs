// Stand-in for Unity's AudioClip (UnityEngine.AudioModule): a named asset with a length in seconds; no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }
}
