// Stand-in for Unity's Physics2D queries and settings (UnityEngine.Physics2DModule): raycasts, casts and overlaps.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);
        public static Vector2 gravity = defaultGravity;
        public static bool queriesHitTriggers = true;

        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Joint2D> joints = new List<Joint2D>();
        static readonly HashSet<object> registered = new HashSet<object>(ReferenceEqualityComparer.Instance);

        internal static void Register(Collider2D c) { if (registered.Add(c)) colliders.Add(c); }
        internal static void Register(Rigidbody2D b) { if (registered.Add(b)) bodies.Add(b); }
        internal static void Register(Joint2D j) { if (registered.Add(j)) joints.Add(j); }

        static bool LiveObject(Component c)
            => c != null && c.gameObject != null && !c.gameObject.isAsset && c.gameObject.activeInHierarchy;

        // Colliders taking part in physics now: enabled, on live active objects, body (if any) simulated;
        // bodyOf (if given) gets each one's attached body.
        internal static List<Collider2D> ActiveColliders(Dictionary<Collider2D, Rigidbody2D> bodyOf = null)
        {
            colliders.RemoveAll(c => { bool dead = c == null; if (dead) registered.Remove(c); return dead; });
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in colliders)
            {
                if (!c.enabled || !LiveObject(c)) continue;
                Rigidbody2D rb = c.attachedRigidbody;
                if (rb != null && !rb.simulated) continue;
                list.Add(c);
                if (bodyOf != null) bodyOf[c] = rb;
            }
            return list;
        }

        static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            if (minDepth > maxDepth) { float t = minDepth; minDepth = maxDepth; maxDepth = t; }
            foreach (Collider2D c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !queriesHitTriggers) continue;
                float z = c.transform.position.z;
                if (z < minDepth || z > maxDepth) continue;
                yield return c;
            }
        }

        static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
            {
                float d; Vector2 p, n;
                if (!c.GetShape().Cast(origin, dir, distance, radius, out d, out p, out n)) continue;
                // Hits here carry only collider, point, normal and distance; Unity's hits also
                // fill fraction, rigidbody and centroid.
                hits.Add(new RaycastHit2D
                {
                    collider = c,
                    point = p,
                    normal = n,
                    distance = d,
                });
            }
            return hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, 0f, direction, distance, layerMask, minDepth, maxDepth).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, 0f, direction, distance, layerMask, minDepth, maxDepth);

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Cast(origin, radius, direction, distance, layerMask, minDepth, maxDepth);

        // Overlap results come sorted by z, nearest to the camera (lowest z) first.
        static Collider2D[] Overlap(System.Func<Shape2D, bool> test, int layerMask, float minDepth, float maxDepth)
            => Candidates(layerMask, minDepth, maxDepth).Where(c => test(c.GetShape())).OrderBy(c => c.transform.position.z).ToArray();

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => OverlapPointAll(point, layerMask, minDepth, maxDepth).FirstOrDefault();

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Overlap(s => s.ContainsPoint(point), layerMask, minDepth, maxDepth);

        /// <summary>
        /// Polygon and edge colliders count here if their bounding box meets the area, whereas
        /// Unity tests their actual outline, so a rotated or concave shape can be reported even
        /// when the area misses its outline.
        /// </summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Overlap(s => s.OverlapsBox(Vector2.Min(pointA, pointB), Vector2.Max(pointA, pointB)), layerMask, minDepth, maxDepth);
    }
}
