// Stand-in for Unity's AnimatorStateInfo (UnityEngine.AnimationModule): a snapshot of the Animator's current state.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool loop { get; internal set; }
        public float speed { get; internal set; }

        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
    }
}
