// Stand-in for Unity's StateMachineBehaviour (UnityEngine.AnimationModule): callbacks the stand-in Animator calls on state changes.
using System.Reflection;

namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        // Each Animator gets its own copies, as in Unity.
        internal StateMachineBehaviour CloneForAnimator()
        {
            var copy = (StateMachineBehaviour)CreateInstance(GetType());
            copy.name = name;
            for (var t = GetType(); t != typeof(StateMachineBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, f.GetValue(this));
            return copy;
        }
    }
}
