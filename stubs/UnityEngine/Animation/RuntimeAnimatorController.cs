// Stand-in for Unity's RuntimeAnimatorController (UnityEngine.AnimationModule): a JSON asset listing states and transitions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's RuntimeAnimatorController exposes none of these states, transitions or parameters.
    /// Here they are public lists that the stub Animator reads directly.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public string defaultState;
        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<AnimatorStateDefinition> states = new List<AnimatorStateDefinition>();
        public List<AnimatorTransitionDefinition> transitions = new List<AnimatorTransitionDefinition>();

        internal AnimatorStateDefinition FindState(int hash)
        {
            foreach (var s in states)
                if (Animator.StringToHash(s.name) == hash || Animator.StringToHash("Base Layer." + s.name) == hash) return s;
            return null;
        }
    }

    [Serializable]
    public class AnimatorStateDefinition
    {
        public string name;
        public float length = 1f;
        public bool loop;
        public float speed = 1f;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    [Serializable]
    public class AnimatorTransitionDefinition
    {
        public string from = "Any";
        public string to;
        public bool hasExitTime;
        public float exitTime = 1f;
        public bool canTransitionToSelf;
        public List<AnimatorConditionDefinition> conditions = new List<AnimatorConditionDefinition>();
    }

    [Serializable]
    public class AnimatorConditionDefinition
    {
        public string parameter;
        public AnimatorConditionMode mode = AnimatorConditionMode.If;
        public float threshold;
    }

    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    [Serializable]
    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Trigger;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;
        public int nameHash => Animator.StringToHash(name);
    }
}
