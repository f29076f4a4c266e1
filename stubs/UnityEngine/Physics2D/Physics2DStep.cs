// Part of the Physics2D stand-in: the fixed step (gravity, forces, joints, stopping on solids) and OnTrigger*2D/OnCollision*2D messages.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        const float ContactSkin = 0.01f;

        class Pair
        {
            public Collider2D a, b;
            public Rigidbody2D ra, rb;
            public bool trigger;
        }

        sealed class RefPairComparer : IEqualityComparer<(object, object)>
        {
            public bool Equals((object, object) x, (object, object) y) => ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            public int GetHashCode((object, object) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
        }

        static Dictionary<(object, object), Pair> contacts = new Dictionary<(object, object), Pair>(new RefPairComparer());
        static List<Pair> contactOrder = new List<Pair>();

        static partial void ResetStatePartial()
        {
            colliders.Clear();
            bodies.Clear();
            joints.Clear();
            registered.Clear();
            contacts.Clear();
            contactOrder.Clear();
            gravity = defaultGravity;
            queriesHitTriggers = true;
        }

        /// <summary>
        /// This step has no friction, bounce or turning from contacts, unlike Unity's solver:
        /// overlapping solids are pushed apart along a bounds axis or the circle centre line, and
        /// only the velocity into the contact is removed.
        /// </summary>
        static partial void SimulateStep()
        {
            float dt = Time.fixedDeltaTime;
            Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            List<Collider2D> active = ActiveColliders(bodyOf);

            bodies.RemoveAll(b => { bool dead = b == null; if (dead) registered.Remove(b); return dead; });
            joints.RemoveAll(j => { bool dead = j == null; if (dead) registered.Remove(j); return dead; });
            List<Rigidbody2D> live = bodies.FindAll(b => LiveObject(b) && b.simulated);
            HashSet<Rigidbody2D> liveSet = new HashSet<Rigidbody2D>(live, ReferenceEqualityComparer.Instance);
            List<(Joint2D joint, Rigidbody2D own)> liveJoints = new List<(Joint2D, Rigidbody2D)>();
            HashSet<(object, object)> jointed = new HashSet<(object, object)>(new RefPairComparer());
            foreach (Joint2D j in joints)
            {
                Rigidbody2D own = j.GetComponent<Rigidbody2D>();
                if (!j.enabled || !LiveObject(j) || !liveSet.Contains(j.connectedBody) || !liveSet.Contains(own)) continue;
                liveJoints.Add((j, own));
                jointed.Add((own, j.connectedBody));
                jointed.Add((j.connectedBody, own));
            }

            foreach (var (j, own) in liveJoints)
                if (j is SpringJoint2D s && s.frequency > 0f) ApplyJoint(own, j.connectedBody, s.distance, s.frequency, s.dampingRatio);

            foreach (Rigidbody2D b in live)
            {
                // Unity turns a MovePosition target into a velocity that carries the body there
                // during the step; here the position is set directly, no velocity comes from the
                // move, and any existing velocity is kept but not applied to the position this
                // step.
                if (b.hasMovePosition) b.position = b.movePosition;
                if (!b.isKinematic)
                {
                    Vector2 v = b.velocity + (gravity * b.gravityScale + b.force / b.MassOrOne) * dt;
                    if (b.drag > 0f) v *= 1f / (1f + dt * b.drag);
                    b.velocity = v;
                    if (b.angularDrag > 0f) b.angularVelocity *= 1f / (1f + dt * b.angularDrag);
                }
                if (!b.hasMovePosition && b.velocity != Vector2.zero) b.position += b.velocity * dt;
                if (b.angularVelocity != 0f) b.rotation += b.angularVelocity * dt;
                b.force = Vector2.zero;
                b.hasMovePosition = false;
            }

            for (int iteration = 0; iteration < 4; iteration++)
                foreach (var (j, own) in liveJoints)
                {
                    if (j is DistanceJoint2D dj) ApplyJoint(own, j.connectedBody, dj.distance, 0f, 0f);
                    else if (j is SpringJoint2D sj && sj.frequency <= 0f) ApplyJoint(own, j.connectedBody, sj.distance, 0f, 0f);
                }

            ResolveSolids(active, bodyOf, liveSet, jointed);
            UpdateContacts(active, bodyOf, jointed);
        }

        static bool IsDynamic(Rigidbody2D b) => b != null && !b.isKinematic;

        // Pulls two jointed bodies towards `distance` apart: with frequency > 0 a damped spring force (applied in the next
        // integration), else at once by moving them and taking out their speed along the line between them.
        static void ApplyJoint(Rigidbody2D a, Rigidbody2D b, float distance, float frequency, float dampingRatio)
        {
            // Joints act between the two body positions only, with no anchors and no torque,
            // whereas Unity joints act at their anchor points and can turn the bodies.
            bool da = IsDynamic(a), db = IsDynamic(b);
            if (!da && !db) return;
            Vector2 d = a.position - b.position;
            float len = d.magnitude;
            if (len < 1e-6f) return;
            Vector2 n = d / len;
            float err = len - distance;
            float rv = Vector2.Dot(a.velocity - b.velocity, n);
            if (frequency > 0f)
            {
                float m = da && db ? a.MassOrOne * b.MassOrOne / (a.MassOrOne + b.MassOrOne) : (da ? a.MassOrOne : b.MassOrOne);
                float omega = 2f * Mathf.PI * frequency;
                float k = m * omega * omega;
                float c = 2f * m * dampingRatio * omega;
                Vector2 f = -(k * err + c * rv) * n;
                if (da) a.force += f;
                if (db) b.force -= f;
                return;
            }
            float wa = da ? (db ? 0.5f : 1f) : 0f;
            float wb = db ? (da ? 0.5f : 1f) : 0f;
            if (da) { a.position -= n * (err * wa); a.velocity -= n * (rv * wa); }
            if (db) { b.position += n * (err * wb); b.velocity += n * (rv * wb); }
        }

        // Direction to push shape s out of shape o (smallest axis of the bounds, or centre line for two circles) and how far.
        static Vector2 Separation(Shape2D s, Shape2D o, out float depth)
        {
            if (s.kind == ShapeKind.Circle && o.kind == ShapeKind.Circle)
            {
                Vector2 d = s.center - o.center;
                float m = d.magnitude;
                depth = Mathf.Max(0f, s.radius + o.radius - m);
                return m > 0f ? d / m : new Vector2(0f, 1f);
            }
            float sx = s.center.x >= o.center.x ? 1f : -1f;
            float sy = s.center.y >= o.center.y ? 1f : -1f;
            float px = sx > 0f ? o.max.x - s.min.x : s.max.x - o.min.x;
            float py = sy > 0f ? o.max.y - s.min.y : s.max.y - o.min.y;
            if (px < py) { depth = Mathf.Max(0f, px); return new Vector2(sx, 0f); }
            depth = Mathf.Max(0f, py);
            return new Vector2(0f, sy);
        }

        static void ResolveSolids(List<Collider2D> active, Dictionary<Collider2D, Rigidbody2D> bodyOf, HashSet<Rigidbody2D> liveSet,
            HashSet<(object, object)> jointed)
        {
            foreach (Collider2D c in active)
            {
                Rigidbody2D b = bodyOf[c];
                if (c.isTrigger || !IsDynamic(b) || !liveSet.Contains(b)) continue;
                foreach (Collider2D o in active)
                {
                    Rigidbody2D ob = bodyOf[o];
                    if (o == c || o.isTrigger || ReferenceEquals(ob, b)) continue;
                    if (ob != null && jointed.Contains((b, ob))) continue;
                    Shape2D s = c.GetShape(), os = o.GetShape();
                    if (!Shape2D.Overlap(s, os, 0f)) continue;
                    float depth;
                    Vector2 n = Separation(s, os, out depth);
                    if (depth <= 0f) continue;
                    bool otherMoves = IsDynamic(ob) && liveSet.Contains(ob);
                    float share = otherMoves ? 0.5f : 1f;
                    b.position += n * (depth * share);
                    float into = Vector2.Dot(b.velocity, n);
                    if (into < 0f) b.velocity -= n * into;
                    if (otherMoves)
                    {
                        ob.position -= n * (depth * share);
                        float intoOther = Vector2.Dot(ob.velocity, -n);
                        if (intoOther < 0f) ob.velocity += n * intoOther;
                    }
                }
            }
        }

        static void UpdateContacts(List<Collider2D> active, Dictionary<Collider2D, Rigidbody2D> bodyOf, HashSet<(object, object)> jointed)
        {
            List<Pair> now = new List<Pair>();
            Shape2D[] shapes = active.ConvertAll(c => c.GetShape()).ToArray();
            for (int i = 0; i < active.Count; i++)
                for (int k = i + 1; k < active.Count; k++)
                {
                    Collider2D a = active[i], b = active[k];
                    Rigidbody2D ra = bodyOf[a], rb = bodyOf[b];
                    if (ra == null && rb == null) continue;
                    if (ReferenceEquals(ra, rb)) continue;
                    if (ra != null && rb != null && jointed.Contains((ra, rb))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !IsDynamic(ra) && !IsDynamic(rb)) continue;
                    if (!Shape2D.Overlap(shapes[i], shapes[k], trigger ? 0f : ContactSkin)) continue;
                    now.Add(new Pair { a = a, b = b, ra = ra, rb = rb, trigger = trigger });
                }

            Dictionary<(object, object), Pair> next = new Dictionary<(object, object), Pair>(new RefPairComparer());
            foreach (Pair p in now) next[(p.a, p.b)] = p;
            List<(Pair pair, string phase)> events = new List<(Pair, string)>();
            foreach (Pair p in contactOrder)
                if (!next.ContainsKey((p.a, p.b))) events.Add((p, "Exit2D"));
            List<Pair> order = new List<Pair>();
            foreach (Pair p in now)
            {
                Pair old;
                if (contacts.TryGetValue((p.a, p.b), out old))
                {
                    old.ra = p.ra; old.rb = p.rb;
                    next[(p.a, p.b)] = old;
                    order.Add(old);
                    events.Add((old, "Stay2D"));
                }
                else
                {
                    order.Add(p);
                    events.Add((p, "Enter2D"));
                }
            }
            contacts = next;
            contactOrder = order;

            foreach (var (p, phase) in events)
            {
                if (p.trigger)
                {
                    Deliver(p.a, p.ra, "OnTrigger" + phase, p.b);
                    Deliver(p.b, p.rb, "OnTrigger" + phase, p.a);
                }
                else
                {
                    Deliver(p.a, p.ra, "OnCollision" + phase, MakeCollision(p.a, p.b));
                    Deliver(p.b, p.rb, "OnCollision" + phase, MakeCollision(p.b, p.a));
                }
            }
        }

        /// <summary>
        /// Unity fills Collision2D with contact points, separations and relative velocity; here it
        /// holds the other collider and one contact whose only field is a normal from Separation,
        /// which for polygons and edges comes from their bounds.
        /// </summary>
        static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            Vector2 normal = Vector2.zero;
            if (self != null && other != null)
            {
                Shape2D s = self.GetShape(), o = other.GetShape();
                float depth;
                normal = Separation(s, o, out depth);
            }
            return new Collision2D
            {
                collider = other,
                contacts = new[] { new ContactPoint2D { normal = normal } },
            };
        }

        // Sends a physics message to the collider's GameObject and, if different, its body's GameObject: every
        // MonoBehaviour, private methods too, with or without the argument (as Unity, disabled scripts get it too;
        // a handler returning IEnumerator runs as a coroutine).
        static void Deliver(Collider2D self, Rigidbody2D body, string message, object arg)
        {
            if (self == null || self.gameObject == null || !self.gameObject.activeInHierarchy) return;
            DeliverTo(self.gameObject, message, arg);
            if (body != null && body.gameObject != null && !ReferenceEquals(body.gameObject, self.gameObject) && body.gameObject.activeInHierarchy)
                DeliverTo(body.gameObject, message, arg);
        }

        static void DeliverTo(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                MessageDispatch.SendToObject(mb, message, arg);
        }
    }
}
