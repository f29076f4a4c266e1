// Stand-in plumbing for Unity's engine loop: partial-method hooks through which EngineLoop steps and resets other owners' static state.
namespace UnityEngine
{
    public static partial class Physics2D
    {
        static partial void SimulateStep();
        static partial void ResetStatePartial();
        internal static void InternalStep() => SimulateStep();
        internal static void InternalReset() => ResetStatePartial();
    }

    public static partial class Input
    {
        static partial void ResetStatePartial();
        internal static void InternalReset() => ResetStatePartial();
    }

    public static partial class PlayerPrefs
    {
        static partial void ResetStatePartial();
        internal static void InternalReset() => ResetStatePartial();
    }
}
