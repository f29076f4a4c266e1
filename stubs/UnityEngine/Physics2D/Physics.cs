// Stand-in for Unity's 3D Physics settings (UnityEngine.PhysicsModule): only the gravity setting the scripts read.
namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }
}
