// Stand-in for Unity's AnimationClip (UnityEngine.AnimationModule): a named asset with a length; nothing is animated.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }
}
