// Stand-in of the Unity engine: the 2D physics step. It integrates the bodies, then finds the
// overlaps of the enabled circle, box and edge colliders and sends the trigger and collision
// messages (Enter, Stay, Exit) to both sides. Bodies pass through each other: no response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        sealed class Contact2D
        {
            public Collider2D a, b;
            public bool trigger;
            public Vector2 point, normal; // normal points from a towards b
        }

        static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        static readonly Dictionary<long, Contact2D> s_Contacts = new Dictionary<long, Contact2D>();

        static partial void ResetModules()
        {
            s_Bodies.Clear();
            s_Colliders.Clear();
            s_Contacts.Clear();
            Physics2D.gravity = new Vector2(0f, -9.81f);
        }

        static partial void EnabledChanged(Component component, bool enabled)
        {
            var body = component as Rigidbody2D;
            if (body != null) { if (enabled) s_Bodies.Add(body); else s_Bodies.Remove(body); }
            var collider = component as Collider2D;
            if (collider == null) return;
            if (enabled) { s_Colliders.Add(collider); return; }
            s_Colliders.Remove(collider);
            foreach (var p in s_Contacts.Where(p => ReferenceEquals(p.Value.a, collider) || ReferenceEquals(p.Value.b, collider)).ToList())
                if (s_Contacts.Remove(p.Key)) SendContact(p.Value, "Exit");
        }

        static partial void SimulatePhysics(float step)
        {
            foreach (var body in s_Bodies.ToArray()) body.Simulate(step);

            var colliders = s_Colliders.ToArray();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var points = colliders.Select(c => c.WorldPoints()).ToArray();
            var boxes = colliders.Select(c => c.bounds).ToArray();
            var found = new List<Contact2D>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    // Box2D pairs only shapes of different bodies, at least one of them dynamic.
                    if (ReferenceEquals(a.gameObject, b.gameObject) || ra != null && ReferenceEquals(ra, rb)) continue;
                    if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    Bounds ba = boxes[i], bb = boxes[j];
                    if (ba.min.x > bb.max.x || bb.min.x > ba.max.x || ba.min.y > bb.max.y || bb.min.y > ba.max.y) continue;
                    var contact = Overlap(a, points[i], b, points[j]);
                    if (contact != null) found.Add(contact);
                }

            var seen = new HashSet<long>();
            foreach (var c in found)
            {
                if (!c.a.m_Enabled || !c.b.m_Enabled) continue;
                int x = c.a.GetInstanceID(), y = c.b.GetInstanceID();
                long key = ((long)Mathf.Min(x, y) << 32) | (uint)Mathf.Max(x, y);
                c.trigger = c.a.isTrigger || c.b.isTrigger;
                seen.Add(key);
                Contact2D old;
                if (s_Contacts.TryGetValue(key, out old) && old.trigger != c.trigger)
                {
                    SendContact(old, "Exit");
                    old = null;
                }
                s_Contacts[key] = c;
                SendContact(c, old == null ? "Enter" : "Stay");
            }
            foreach (var p in s_Contacts.Where(p => !seen.Contains(p.Key)).ToList())
                if (s_Contacts.Remove(p.Key)) SendContact(p.Value, "Exit");
        }

        static void SendContact(Contact2D c, string phase)
        {
            SendContact(c.a, c.b, c, phase, -1f);
            SendContact(c.b, c.a, c, phase, 1f);
        }

        /// <summary>Tells self's object, and its body's object if that is another, about the other collider.</summary>
        static void SendContact(Collider2D self, Collider2D other, Contact2D c, string phase, float sign)
        {
            Rigidbody2D body = self.attachedRigidbody, otherBody = other.attachedRigidbody;
            object arg = other;
            if (!c.trigger)
            {
                // Each pair carries one contact point here, the deepest one found. Box2D, which
                // Unity's 2D physics uses, can report two points where polygon faces touch.
                arg = new Collision2D
                {
                    collider = other,
                    rigidbody = otherBody,
                    contacts = new[] { new ContactPoint2D { point = c.point, normal = c.normal * sign } },
                    relativeVelocity = (body != null ? body.velocity : Vector2.zero) - (otherBody != null ? otherBody.velocity : Vector2.zero),
                };
            }
            var name = (c.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            var receivers = self.gameObject.m_Components.ToList();
            if (body != null && !ReferenceEquals(body.gameObject, self.gameObject)) receivers.AddRange(body.gameObject.m_Components);
            // Only enabled behaviours get the message here. Unity also sends trigger and collision
            // messages to disabled MonoBehaviours, so that they can enable themselves in response.
            foreach (var mb in receivers.OfType<MonoBehaviour>())
                if (mb.m_Enabled && !mb.m_Destroyed) Messages.Send(mb, name, arg);
        }

        /// <summary>The deepest overlap of two shapes, an edge counting segment by segment; null if apart.</summary>
        static Contact2D Overlap(Collider2D a, Vector2[] pa, Collider2D b, Vector2[] pb)
        {
            bool edgeA = a is EdgeCollider2D, edgeB = b is EdgeCollider2D;
            if (edgeA && edgeB) return null;
            Contact2D best = null;
            float bestDepth = 0f;
            for (int i = 0; i < (edgeA ? pa.Length - 1 : 1); i++)
                for (int j = 0; j < (edgeB ? pb.Length - 1 : 1); j++)
                {
                    var sa = edgeA ? new[] { pa[i], pa[i + 1] } : pa;
                    var sb = edgeB ? new[] { pb[j], pb[j + 1] } : pb;
                    float depth;
                    var c = Overlap(sa, a.WorldRadius(), a is CircleCollider2D, sb, b.WorldRadius(), b is CircleCollider2D, out depth);
                    if (c != null && (best == null || depth > bestDepth)) { best = c; bestDepth = depth; }
                }
            if (best != null) { best.a = a; best.b = b; }
            return best;
        }

        static Contact2D Overlap(Vector2[] pa, float ra, bool circleA, Vector2[] pb, float rb, bool circleB, out float depth)
        {
            depth = 0f;
            if (circleA && circleB)
            {
                var d = pb[0] - pa[0];
                float dist = d.magnitude;
                if (dist >= ra + rb) return null;
                depth = ra + rb - dist;
                var n = dist > 0f ? d / dist : Vector2.up;
                return new Contact2D { point = (pa[0] + n * ra + pb[0] - n * rb) / 2f, normal = n };
            }
            if (circleA)
            {
                var c = Overlap(pb, rb, false, pa, ra, true, out depth);
                if (c != null) c.normal = -c.normal;
                return c;
            }
            if (circleB) return PolygonCircle(pa, pb[0], rb, out depth);
            return PolygonPolygon(pa, pb, out depth);
        }

        /// <summary>A box (four corners) or a segment (two points) against a circle.</summary>
        static Contact2D PolygonCircle(Vector2[] p, Vector2 centre, float r, out float depth)
        {
            depth = 0f;
            Vector2 closest = p[0], edge = p[1] - p[0];
            float best = float.MaxValue;
            bool inside = p.Length > 2;
            float turn = inside ? Cross(p) : 0f;
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 s = p[i], e = p[(i + 1) % p.Length] - s;
                var q = s + e * Mathf.Clamp01(Vector2.Dot(centre - s, e) / e.sqrMagnitude);
                if ((centre - q).sqrMagnitude < best) { best = (centre - q).sqrMagnitude; closest = q; edge = e; }
                if (inside && e.x * (centre.y - s.y) - e.y * (centre.x - s.x) >= 0f != turn >= 0f) inside = false;
            }
            float dist = Mathf.Sqrt(best);
            if (!inside && dist >= r) return null;
            depth = inside ? r + dist : r - dist;
            var n = dist > 0f ? (inside ? closest - centre : centre - closest) / dist : new Vector2(-edge.y, edge.x).normalized;
            return new Contact2D { point = closest, normal = n };
        }

        static float Cross(Vector2[] p) { return (p[1].x - p[0].x) * (p[2].y - p[0].y) - (p[1].y - p[0].y) * (p[2].x - p[0].x); }

        /// <summary>Separating axes of a box against a box or a segment.</summary>
        static Contact2D PolygonPolygon(Vector2[] pa, Vector2[] pb, out float depth)
        {
            depth = float.MaxValue;
            var normal = Vector2.zero;
            foreach (var p in new[] { pa, pb })
                for (int i = 0; i < p.Length; i++)
                {
                    var e = p[(i + 1) % p.Length] - p[i];
                    var axis = new Vector2(-e.y, e.x).normalized;
                    if (axis == Vector2.zero) continue;
                    float minA = pa.Min(v => Vector2.Dot(v, axis)), maxA = pa.Max(v => Vector2.Dot(v, axis));
                    float minB = pb.Min(v => Vector2.Dot(v, axis)), maxB = pb.Max(v => Vector2.Dot(v, axis));
                    float up = maxA - minB, down = maxB - minA;
                    if (up <= 0f || down <= 0f) return null;
                    if (Mathf.Min(up, down) < depth) { depth = Mathf.Min(up, down); normal = up <= down ? axis : -axis; }
                }
            // A corner that reaches into the other shape, or else the middle of the touching faces.
            Vector2[] sa = Support(pa, normal), sb = Support(pb, -normal), both = sa.Concat(sb).ToArray();
            var along = new Vector2(-normal.y, normal.x);
            var point = sa.Length == 1 ? sa[0] : sb.Length == 1 ? sb[0] : both.OrderBy(v => Vector2.Dot(v, along)).Skip(1).Take(2).Aggregate((u, v) => (u + v) / 2f);
            return new Contact2D { point = point, normal = normal };
        }

        static Vector2[] Support(Vector2[] p, Vector2 direction)
        {
            float most = p.Max(v => Vector2.Dot(v, direction));
            return p.Where(v => Vector2.Dot(v, direction) >= most - 1e-3f).ToArray();
        }
    }
}
