// Stand-in for Unity's Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D, EdgeCollider2D (UnityEngine.Physics2DModule): shapes taken in world space.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        Vector2 _offset;
        bool _isTrigger;

        public Collider2D() { Physics2D.Register(this); }

        public Vector2 offset { get => _offset; set => _offset = value; }
        public bool isTrigger { get => _isTrigger; set => _isTrigger = value; }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                Shape2D s = GetShape();
                Bounds b = new Bounds();
                float z = transform.position.z;
                b.SetMinMax(new Vector3(s.min.x, s.min.y, z), new Vector3(s.max.x, s.max.y, z));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point) => GetShape().ContainsPoint(point);

        internal abstract Shape2D GetShape();

        internal Vector2 ToWorld(Vector2 local) => (Vector2)transform.TransformPoint(new Vector3(local.x, local.y, 0f));

        internal Vector2[] ToWorld(Vector2[] local)
        {
            Vector2[] w = new Vector2[local.Length];
            for (int i = 0; i < local.Length; i++) w[i] = ToWorld(local[i] + offset);
            return w;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 _size = new Vector2(1f, 1f);

        public Vector2 size { get => _size; set => _size = value; }

        internal override Shape2D GetShape()
        {
            Vector2 h = _size * 0.5f;
            return Shape2D.Polygon(new[] { ToWorld(new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float _radius = 0.5f;

        public float radius { get => _radius; set => _radius = value; }

        internal override Shape2D GetShape()
        {
            Vector3 s = transform.lossyScale;
            float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return Shape2D.Circle(ToWorld(offset), _radius * scale);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[][] _paths = { new[] { new Vector2(0f, 0.5f), new Vector2(-0.48f, 0.15f), new Vector2(-0.29f, -0.4f), new Vector2(0.29f, -0.4f), new Vector2(0.48f, 0.15f) } };

        public int pathCount
        {
            get => _paths.Length;
            set
            {
                Vector2[][] p = new Vector2[value][];
                for (int i = 0; i < value; i++) p[i] = i < _paths.Length ? _paths[i] : new Vector2[0];
                _paths = p;
            }
        }

        public Vector2[] points
        {
            get => _paths.Length > 0 ? (Vector2[])_paths[0].Clone() : new Vector2[0];
            set => _paths = new[] { (Vector2[])value.Clone() };
        }

        public void SetPath(int index, Vector2[] points)
        {
            Vector2[][] p = (Vector2[][])_paths.Clone();
            p[index] = (Vector2[])points.Clone();
            _paths = p;
        }

        internal override Shape2D GetShape()
        {
            Vector2[][] w = new Vector2[_paths.Length][];
            for (int i = 0; i < _paths.Length; i++) w[i] = ToWorld(_paths[i]);
            return Shape2D.Polygon(w);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] _points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points { get => (Vector2[])_points.Clone(); set => _points = (Vector2[])value.Clone(); }

        internal override Shape2D GetShape() => Shape2D.Edge(ToWorld(_points));
    }
}
