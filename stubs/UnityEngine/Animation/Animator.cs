// Stand-in for Unity's Animator (UnityEngine.AnimationModule): parameters and a plain one-layer state machine, nothing is posed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        // Runtime state lives in a holder that Instantiate does not copy, so a copy starts fresh.
        private class RuntimeState
        {
            public RuntimeAnimatorController controller;
            public Dictionary<int, object> values = new Dictionary<int, object>();
            public HashSet<int> triggers = new HashSet<int>();
            public Dictionary<AnimatorStateDefinition, List<StateMachineBehaviour>> behaviours = new Dictionary<AnimatorStateDefinition, List<StateMachineBehaviour>>();
            public AnimatorStateDefinition current;
            public float stateTime;
            public bool pending;
            public AnimatorStateDefinition pendingState;
            public float pendingNormalizedTime = float.NegativeInfinity;
        }

        [System.NonSerialized] private RuntimeState runtime;

        private RuntimeState State
        {
            get
            {
                if (runtime == null || runtime.controller != runtimeAnimatorController)
                {
                    runtime = new RuntimeState { controller = runtimeAnimatorController };
                    if (runtimeAnimatorController != null)
                        foreach (var p in runtimeAnimatorController.parameters)
                        {
                            if (p.type == AnimatorControllerParameterType.Float) runtime.values[p.nameHash] = p.defaultFloat;
                            else if (p.type == AnimatorControllerParameterType.Int) runtime.values[p.nameHash] = p.defaultInt;
                            else if (p.type == AnimatorControllerParameterType.Bool) runtime.values[p.nameHash] = p.defaultBool;
                        }
                }
                return runtime;
            }
        }

        // Unity's hash is a CRC32 of the name; any stable hash works for callers, CRC32 is used here too.
        private static readonly uint[] crcTable = MakeCrcTable();
        private static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[i] = c;
            }
            return t;
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        // Parameters
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => State.triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => State.triggers.Remove(id);
        /// <summary>
        /// Unity logs a warning and sets nothing when the name matches no parameter of the
        /// controller. This stub stores any name, so a later get returns the value.
        /// </summary>
        public void SetBool(string name, bool value) => State.values[StringToHash(name)] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => State.values.TryGetValue(id, out var v) && v is bool b ? b : State.triggers.Contains(id);
        public void SetInteger(string name, int value) => State.values[StringToHash(name)] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => State.values.TryGetValue(id, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => State.values[StringToHash(name)] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => State.values.TryGetValue(id, out var v) && v is float f ? f : 0f;

        // States
        public void Play(string stateName) => Play(StringToHash(stateName), -1, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        /// <summary>
        /// The layer argument is ignored here, since this stub has one layer. Unity uses it to
        /// choose the layer whose state machine is searched.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            var s = runtimeAnimatorController != null ? runtimeAnimatorController.FindState(stateNameHash) : null;
            if (s == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            var st = State;
            st.pending = true;
            st.pendingState = s;
            st.pendingNormalizedTime = normalizedTime;
        }

        /// <summary>
        /// transitionDuration is ignored. Unity blends into the state over that time, while this
        /// stub switches to it on the next Update, exactly as Play does.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => Play(stateName, layer, normalizedTime);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var st = State;
            if (st.current == null && runtimeAnimatorController != null && !st.pending)
                return MakeInfo(FindDefault(), 0f);
            return MakeInfo(st.current, st.stateTime);
        }

        private AnimatorStateDefinition FindDefault()
        {
            var c = runtimeAnimatorController;
            if (c == null || c.states.Count == 0) return null;
            if (!string.IsNullOrEmpty(c.defaultState))
            {
                var d = c.FindState(StringToHash(c.defaultState));
                if (d != null) return d;
            }
            return c.states[0];
        }

        private static AnimatorStateInfo MakeInfo(AnimatorStateDefinition s, float time)
        {
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                stateName = s.name,
                shortNameHash = StringToHash(s.name),
                fullPathHash = StringToHash("Base Layer." + s.name),
                length = s.length,
                normalizedTime = s.length > 0f ? time / s.length : 0f,
                loop = s.loop,
                speed = s.speed
            };
        }

        private List<StateMachineBehaviour> BehavioursOf(AnimatorStateDefinition s)
        {
            var st = State;
            if (!st.behaviours.TryGetValue(s, out var list))
            {
                list = new List<StateMachineBehaviour>();
                if (s.behaviours != null)
                    foreach (var b in s.behaviours)
                        if (b != null) list.Add(b.CloneForAnimator());
                st.behaviours[s] = list;
            }
            return list;
        }

        private void Enter(AnimatorStateDefinition s, float normalizedTime)
        {
            var st = State;
            if (st.current != null)
            {
                var old = st.current;
                var oldInfo = MakeInfo(old, st.stateTime);
                foreach (var b in BehavioursOf(old)) b.OnStateExit(this, oldInfo, 0);
            }
            st.current = s;
            st.stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length;
            var info = MakeInfo(s, st.stateTime);
            foreach (var b in BehavioursOf(s))
            {
                if (st.current != s) break;
                b.OnStateEnter(this, info, 0);
            }
        }

        // Frame step, sent by the engine loop like any Behaviour message.
        private void Update()
        {
            if (runtimeAnimatorController == null) return;
            var st = State;
            if (st.pending)
            {
                st.pending = false;
                if (st.pendingState == st.current)
                {
                    if (!float.IsNegativeInfinity(st.pendingNormalizedTime)) st.stateTime = st.pendingNormalizedTime * st.current.length;
                }
                else Enter(st.pendingState, st.pendingNormalizedTime);
            }
            else if (st.current == null)
            {
                var d = FindDefault();
                if (d == null) return;
                Enter(d, 0f);
            }
            if (st.current == null) return;

            st.stateTime += Time.deltaTime * speed * st.current.speed;
            var cur = st.current;
            var info = MakeInfo(cur, st.stateTime);
            foreach (var b in BehavioursOf(cur))
            {
                if (st.current != cur) return;
                b.OnStateUpdate(this, info, 0);
            }
            if (st.current != cur || st.pending) return;

            var t = PickTransition(cur, info.normalizedTime);
            if (t == null) return;
            foreach (var c in t.conditions)
                if (c.mode == AnimatorConditionMode.If) st.triggers.Remove(StringToHash(c.parameter));
            var to = runtimeAnimatorController.FindState(StringToHash(t.to));
            // The switch is instant. Unity blends over the transition's duration, calling the new
            // state's OnStateEnter as the blend starts and the old state's OnStateExit when it
            // ends. Here Enter calls exit on the old state before enter on the new one.
            if (to != null) Enter(to, 0f);
        }

        private AnimatorTransitionDefinition PickTransition(AnimatorStateDefinition cur, float normalizedTime)
        {
            var c = runtimeAnimatorController;
            for (int pass = 0; pass < 2; pass++)
                foreach (var t in c.transitions)
                {
                    bool any = string.IsNullOrEmpty(t.from) || t.from == "Any";
                    if (pass == 0 ? !any : (any || t.from != cur.name)) continue;
                    if (any && t.to == cur.name && !t.canTransitionToSelf) continue;
                    if ((t.conditions == null || t.conditions.Count == 0) && !t.hasExitTime) continue;
                    if (t.hasExitTime && normalizedTime < t.exitTime) continue;
                    if (ConditionsHold(t)) return t;
                }
            return null;
        }

        private bool ConditionsHold(AnimatorTransitionDefinition t)
        {
            if (t.conditions == null) return true;
            var st = State;
            foreach (var c in t.conditions)
            {
                int id = StringToHash(c.parameter);
                st.values.TryGetValue(id, out var v);
                float f = v is float fv ? fv : v is int iv ? iv : 0f;
                bool b = v is bool bv ? bv : st.triggers.Contains(id);
                bool ok;
                switch (c.mode)
                {
                    case AnimatorConditionMode.If: ok = b; break;
                    case AnimatorConditionMode.IfNot: ok = !b; break;
                    case AnimatorConditionMode.Greater: ok = f > c.threshold; break;
                    case AnimatorConditionMode.Less: ok = f < c.threshold; break;
                    case AnimatorConditionMode.Equals: ok = f == c.threshold; break;
                    default: ok = f != c.threshold; break;
                }
                if (!ok) return false;
            }
            return true;
        }

        // Unity drops the state machine's state and parameters when the Animator is disabled.
        private void OnDisable()
        {
            runtime = null;
        }
    }
}
