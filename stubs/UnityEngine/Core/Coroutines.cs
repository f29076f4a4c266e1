// Stand-in for Unity's coroutines, yield instructions, Invoke and AsyncOperation (UnityEngine.CoreModule), run by EngineLoop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        public bool isDone => m_IsDone;
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished;
        internal object waitingOn;      // current yielded value
        internal int yieldFrame;
        internal int yieldFixedStep;
        internal double resumeTime;
        internal Coroutine waitingParent;
        internal bool yieldedInEndOfFrame;
    }

    internal static class CoroutineRunner
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static int fixedStepCount;

        class InvokeEntry { public MonoBehaviour owner; public string method; public double time; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static void ResetState() { running.Clear(); invokes.Clear(); fixedStepCount = 0; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner == null ? "" : owner.name) + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine to its next yield and records what it waits on.
        static void Advance(Coroutine co)
        {
            if (co.finished) return;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (System.Exception e) { Debug.LogException(e); more = false; }
            if (co.finished) return;
            if (!more) { Finish(co); return; }
            object y = co.routine.Current;
            co.yieldFrame = EngineLoop.inStep ? Time.frameCount : Time.frameCount - 1;
            co.yieldFixedStep = fixedStepCount;
            if (y is IEnumerator nested && !(y is Coroutine))
                y = Start(co.owner, nested, null);
            co.waitingOn = y;
            if (y is WaitForSeconds w) co.resumeTime = Time.exactTime + w.m_Seconds;
            if (y is Coroutine child)
            {
                if (child.finished) co.waitingOn = null;
                else child.waitingParent = co;
            }
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            running.Remove(co);
            Coroutine parent = co.waitingParent;
            co.waitingParent = null;
            if (parent != null && !parent.finished && parent.waitingOn == co) Advance(parent);
        }

        static void Kill(Coroutine co)
        {
            co.finished = true;
            co.waitingParent = null;
            running.Remove(co);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object y = co.waitingOn;
            switch (phase)
            {
                case Phase.Fixed: return y is WaitForFixedUpdate && fixedStepCount > co.yieldFixedStep;
                case Phase.EndOfFrame: return y is WaitForEndOfFrame && !(co.yieldFrame == Time.frameCount && co.yieldedInEndOfFrame);
            }
            if (y is WaitForFixedUpdate || y is WaitForEndOfFrame) return false;
            if (y is Coroutine child) return child.finished;
            if (Time.frameCount <= co.yieldFrame) return false;
            if (y is WaitForSeconds) return Time.exactTime >= co.resumeTime - 1e-9;
            if (y is AsyncOperation op) return op.isDone;
            return true;
        }

        internal static void Resume(Phase phase)
        {
            if (phase == Phase.Fixed) fixedStepCount++;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.finished || !Ready(co, phase)) continue;
                co.yieldedInEndOfFrame = phase == Phase.EndOfFrame;
                Advance(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co) { if (co != null && co.owner == owner) Kill(co); }
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running.ToArray()) if (co.owner == owner && co.methodName == methodName) Kill(co);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray()) if (ReferenceEquals(co.owner, owner)) Kill(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.exactTime + delay });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
        }
        internal static void ProcessInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.time > Time.exactTime + 1e-9 || !invokes.Contains(e)) continue;
                invokes.Remove(e);
                if (e.owner == null) continue;
                if (!MessageDispatch.SendToObject(e.owner, e.method))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }
    }
}
