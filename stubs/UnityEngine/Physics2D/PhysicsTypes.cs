// Stand-in for Unity's 2D physics value types (UnityEngine.Physics2DModule): hits, collisions, contacts, enums.
namespace UnityEngine
{
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;
        /// <summary>
        /// Always the collider's transform; Unity prefers the attached rigidbody's.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }
}
