// Stand-in of the Unity engine: the 2D colliders, their material and the collision data that
// Engine.SimulatePhysics hands to the trigger and collision messages.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        public virtual int shapeCount { get { return 1; } }

        /// <summary>The first Rigidbody2D on this object or above it.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The world axis-aligned box around the shape.</summary>
        public Bounds bounds
        {
            get
            {
                var p = WorldPoints();
                Vector2 min = p[0], max = p[0], r = new Vector2(WorldRadius(), WorldRadius());
                foreach (var v in p) { min = Vector2.Min(min, v); max = Vector2.Max(max, v); }
                var b = new Bounds(new Vector3(0f, 0f, transform.position.z), Vector3.zero);
                b.SetMinMax(new Vector3(min.x - r.x, min.y - r.y, b.center.z), new Vector3(max.x + r.x, max.y + r.y, b.center.z));
                return b;
            }
        }

        /// <summary>Whether the world point lies in the shape of this enabled collider (an edge has no inside).</summary>
        public bool OverlapPoint(Vector2 point) { return isActiveAndEnabled && Contains(point); }

        internal virtual bool Contains(Vector2 point) { return false; }

        /// <summary>The shape in world space: a circle's centre, a box's corners in order, an edge's points.</summary>
        internal abstract Vector2[] WorldPoints();
        internal virtual float WorldRadius() { return 0f; }

        internal Vector2 World(Vector2 local) { return transform.TransformPoint(offset + local); }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] WorldPoints() { return new[] { World(Vector2.zero) }; }

        internal override float WorldRadius()
        {
            var s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        internal override bool Contains(Vector2 point) { return (point - WorldPoints()[0]).magnitude <= WorldRadius(); }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] WorldPoints()
        {
            float x = size.x / 2f, y = size.y / 2f;
            return new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) };
        }

        internal override bool Contains(Vector2 point)
        {
            Vector2 local = (Vector2)transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)) - offset;
            return Mathf.Abs(local.x) <= size.x / 2f && Mathf.Abs(local.y) <= size.y / 2f;
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        /// <summary>Local points; segment i joins points i and i + 1.</summary>
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public int edgeCount { get { return points.Length - 1; } }
        public override int shapeCount { get { return edgeCount; } }

        internal override Vector2[] WorldPoints() { return Array.ConvertAll(points, World); }
    }

    public sealed class PhysicsMaterial2D : Object
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        /// <summary>Points from the other collider towards the one that receives the message.</summary>
        public Vector2 normal;
    }

    /// <summary>Told to one collider about the other: collider, rigidbody and gameObject are the other's.</summary>
    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts;
        /// <summary>The receiving body's velocity less the other's.</summary>
        public Vector2 relativeVelocity;

        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }
}
