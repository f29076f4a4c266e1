// Stand-in for Unity's Rigidbody2D (UnityEngine.Physics2DModule): plain 2D body moved by Physics2D's step, no solver.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 _velocity;
        float _angularVelocity;
        float _gravityScale = 1f;
        float _mass = 1f;
        float _drag;
        float _angularDrag = 0.05f;
        bool _isKinematic;
        bool _simulated = true;
        /// <summary>
        /// Interpolation is only stored here; the transform is never smoothed between steps as
        /// Unity does for Interpolate and Extrapolate.
        /// </summary>
        RigidbodyInterpolation2D _interpolation;
        internal Vector2 force;
        internal bool hasMovePosition;
        internal Vector2 movePosition;

        public Rigidbody2D() { Physics2D.Register(this); }

        public Vector2 velocity { get => _velocity; set => _velocity = value; }
        public float angularVelocity { get => _angularVelocity; set => _angularVelocity = value; }
        public float gravityScale { get => _gravityScale; set => _gravityScale = value; }
        public float mass { get => _mass; set => _mass = value; }
        public float drag { get => _drag; set => _drag = value; }
        public float angularDrag { get => _angularDrag; set => _angularDrag = value; }
        public bool isKinematic { get => _isKinematic; set => _isKinematic = value; }
        public bool simulated { get => _simulated; set => _simulated = value; }
        public RigidbodyInterpolation2D interpolation { get => _interpolation; set => _interpolation = value; }

        public Vector2 position
        {
            get => (Vector2)transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            // Read from the transform's euler z, so it stays within 0 to 360; Unity's body
            // rotation is not wrapped.
            get => transform.eulerAngles.z;
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void MovePosition(Vector2 position)
        {
            movePosition = position;
            hasMovePosition = true;
        }

        // Body space: the body's position and rotation, without the transform's scale.
        public Vector2 GetPoint(Vector2 point)
        {
            Vector2 d = point - position;
            return (Vector2)(Quaternion.Euler(0f, 0f, -rotation) * new Vector3(d.x, d.y, 0f));
        }

        public Vector2 GetRelativePoint(Vector2 relativePoint)
            => position + (Vector2)(Quaternion.Euler(0f, 0f, rotation) * new Vector3(relativePoint.x, relativePoint.y, 0f));

        internal float MassOrOne => _mass > 0f ? _mass : 1f;
    }
}
