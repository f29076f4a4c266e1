// Stand-in for Unity's 2D joints (UnityEngine.Physics2DModule): state plus a plain effect applied in Physics2D's step.
namespace UnityEngine
{
    public abstract class Joint2D : Behaviour
    {
        Rigidbody2D _connectedBody;

        public Joint2D() { Physics2D.Register(this); }

        public Rigidbody2D connectedBody { get => _connectedBody; set => _connectedBody = value; }
    }

    // Keeps the two bodies exactly `distance` apart.
    public class DistanceJoint2D : Joint2D
    {
        float _distance = 1f;

        public float distance { get => _distance; set => _distance = value; }
    }

    // Pulls the two bodies towards `distance` apart with a damped spring (frequency 0 = rigid).
    public class SpringJoint2D : Joint2D
    {
        float _distance = 1f;
        float _frequency = 1f;
        float _dampingRatio;

        public float distance { get => _distance; set => _distance = value; }
        public float frequency { get => _frequency; set => _frequency = value; }
        public float dampingRatio { get => _dampingRatio; set => _dampingRatio = value; }
    }
}
