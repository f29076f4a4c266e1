// Part of the Physics2D stand-in: world-space shape math (circle, closed polygon paths, open edge) for queries and overlaps.
namespace UnityEngine
{
    internal enum ShapeKind { Circle, Polygon, Edge }

    internal class Shape2D
    {
        public ShapeKind kind;
        public Vector2 center;
        public float radius;
        public Vector2[][] paths;
        public Vector2 min, max;

        public static Shape2D Circle(Vector2 c, float r)
        {
            return new Shape2D { kind = ShapeKind.Circle, center = c, radius = r, min = c - new Vector2(r, r), max = c + new Vector2(r, r) };
        }

        public static Shape2D Polygon(Vector2[][] paths) => WithPaths(ShapeKind.Polygon, paths);
        public static Shape2D Edge(Vector2[] points) => WithPaths(ShapeKind.Edge, new[] { points });

        static Shape2D WithPaths(ShapeKind k, Vector2[][] paths)
        {
            Shape2D s = new Shape2D { kind = k, paths = paths };
            bool any = false;
            foreach (Vector2[] p in paths)
                foreach (Vector2 v in p)
                {
                    if (!any) { s.min = v; s.max = v; any = true; }
                    s.min = Vector2.Min(s.min, v);
                    s.max = Vector2.Max(s.max, v);
                }
            s.center = (s.min + s.max) * 0.5f;
            return s;
        }

        // Each segment of the shape: closed paths wrap around, an edge does not.
        public System.Collections.Generic.IEnumerable<(Vector2 a, Vector2 b)> Segments()
        {
            foreach (Vector2[] p in paths)
            {
                int n = p.Length;
                int count = kind == ShapeKind.Polygon ? n : n - 1;
                if (kind == ShapeKind.Polygon && n < 3) count = n - 1;
                for (int i = 0; i < count; i++) yield return (p[i], p[(i + 1) % n]);
            }
        }

        public bool ContainsPoint(Vector2 q)
        {
            if (kind == ShapeKind.Circle) return (q - center).sqrMagnitude <= radius * radius;
            if (kind == ShapeKind.Edge) return false;
            bool inside = false;
            foreach (var (a, b) in Segments())
                if ((a.y > q.y) != (b.y > q.y) && q.x < a.x + (q.y - a.y) * (b.x - a.x) / (b.y - a.y)) inside = !inside;
            return inside;
        }

        public static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 q)
        {
            Vector2 ab = b - a;
            float len2 = ab.sqrMagnitude;
            float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(q - a, ab) / len2) : 0f;
            return a + ab * t;
        }

        // Distance from q to the shape's outline (circle: to its rim, negative inside).
        public float OutlineDistance(Vector2 q, out Vector2 closest)
        {
            if (kind == ShapeKind.Circle)
            {
                Vector2 d = q - center;
                float m = d.magnitude;
                closest = m > 0f ? center + d * (radius / m) : center + new Vector2(radius, 0f);
                return m - radius;
            }
            float best = float.PositiveInfinity;
            closest = center;
            foreach (var (a, b) in Segments())
            {
                Vector2 c = ClosestOnSegment(a, b, q);
                float dist = (q - c).magnitude;
                if (dist < best) { best = dist; closest = c; }
            }
            return best;
        }

        public bool OverlapsCircle(Vector2 c, float r)
        {
            if (ContainsPoint(c)) return true;
            Vector2 closest;
            return OutlineDistance(c, out closest) <= r;
        }

        public bool OverlapsBox(Vector2 bmin, Vector2 bmax)
        {
            if (kind == ShapeKind.Circle)
            {
                Vector2 c = Vector2.Max(bmin, Vector2.Min(bmax, center));
                return (c - center).sqrMagnitude <= radius * radius;
            }
            return min.x <= bmax.x && max.x >= bmin.x && min.y <= bmax.y && max.y >= bmin.y;
        }

        // Overlap of two shapes: circle/circle and circle/outline exactly, polygons and edges by their bounds.
        public static bool Overlap(Shape2D s, Shape2D o, float skin)
        {
            if (s.kind == ShapeKind.Circle && o.kind == ShapeKind.Circle)
                return (s.center - o.center).magnitude <= s.radius + o.radius + skin;
            if (s.kind == ShapeKind.Circle) return o.OverlapsCircle(s.center, s.radius + skin);
            if (o.kind == ShapeKind.Circle) return s.OverlapsCircle(o.center, o.radius + skin);
            Vector2 k = new Vector2(skin, skin);
            return s.OverlapsBox(o.min - k, o.max + k);
        }

        // Ray (radius 0) or circle cast against this shape. Returns false if not hit within maxDistance.
        public bool Cast(Vector2 origin, Vector2 dir, float maxDistance, float castRadius, out float distance, out Vector2 point, out Vector2 normal)
        {
            distance = 0f; point = origin; normal = -dir;
            // There is no queriesStartInColliders switch here: a cast starting in or touching a
            // shape always hits it at distance 0, as Unity does only while that setting is on, its
            // default.
            if (castRadius > 0f ? OverlapsCircle(origin, castRadius) : ContainsPoint(origin))
            {
                if (castRadius > 0f)
                {
                    Vector2 c;
                    OutlineDistance(origin, out c);
                    point = ContainsPoint(origin) ? origin : c;
                }
                return true;
            }
            if (dir.sqrMagnitude == 0f || maxDistance <= 0f) return false;
            float best = float.PositiveInfinity;
            if (kind == ShapeKind.Circle)
            {
                float t;
                if (RayCircle(origin, dir, center, radius + castRadius, out t))
                {
                    best = t;
                    normal = (origin + dir * t - center).normalized;
                    point = center + normal * radius;
                }
            }
            else
            {
                foreach (var (a, b) in Segments())
                {
                    Vector2 seg = b - a;
                    Vector2 n = new Vector2(-seg.y, seg.x).normalized;
                    if (Vector2.Dot(n, origin - a) < 0f) n = -n;
                    float t;
                    if (RaySegment(origin, dir, a + n * castRadius, b + n * castRadius, out t) && t < best)
                    {
                        best = t; normal = n; point = origin + dir * t - n * castRadius;
                    }
                    if (castRadius > 0f)
                    {
                        foreach (Vector2 v in new[] { a, b })
                            if (RayCircle(origin, dir, v, castRadius, out t) && t < best)
                            {
                                best = t; normal = (origin + dir * t - v).normalized; point = v;
                            }
                    }
                }
            }
            if (best > maxDistance) return false;
            distance = best;
            return true;
        }

        static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float t)
        {
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d);
            float cc = m.sqrMagnitude - r * r;
            float disc = b * b - cc;
            t = 0f;
            if (disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            if (t < 0f) t = 0f;
            return -b + Mathf.Sqrt(disc) >= 0f;
        }

        static bool RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, out float t)
        {
            Vector2 e = b - a;
            float den = d.x * e.y - d.y * e.x;
            t = 0f;
            if (Mathf.Abs(den) < 1e-9f) return false;
            Vector2 ao = a - o;
            t = (ao.x * e.y - ao.y * e.x) / den;
            float u = (ao.x * d.y - ao.y * d.x) / den;
            return t >= 0f && u >= 0f && u <= 1f;
        }
    }
}
