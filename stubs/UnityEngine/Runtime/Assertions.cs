// Stand-in for Unity's UnityEngine.Assertions: only the namespace, which a script imports without calling Assert.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
