// Stand-in plumbing for Unity's engine loop: partial-method hooks through which EngineLoop steps and resets Physics2D's static state.
namespace UnityEngine
{
    public static partial class Physics2D
    {
        static partial void SimulateStep();
        static partial void ResetStatePartial();
        internal static void InternalStep() => SimulateStep();
        internal static void InternalReset() => ResetStatePartial();
    }
}
