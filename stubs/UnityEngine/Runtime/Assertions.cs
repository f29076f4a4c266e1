// Stand-in for Unity's UnityEngine.Assertions: failed checks are logged as errors, as in a player build with asserts raised.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed: value was False"); }
        public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogError("Assertion failed: " + message); }
    }
}
