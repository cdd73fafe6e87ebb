// Stand-in of the Unity engine: the 2D rigid body. Engine.SimulatePhysics integrates it each fixed
// step (gravity, forces, drag, velocity); there is no collision response and no sleeping.
using System;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
    }

    public sealed class Rigidbody2D : Component
    {
        /// <summary>
        /// A plain field with no bound: Unity's mass property keeps the mass above zero, but here a
        /// mass of 0 makes AddForce and Simulate divide by zero.
        /// </summary>
        public float mass = 1f;
        public float gravityScale = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        [NonSerialized] public Vector2 velocity;
        /// <summary>Degrees per second.</summary>
        [NonSerialized] public float angularVelocity;
        [NonSerialized] Vector2 m_Force;
        [NonSerialized] float m_Torque;
        [NonSerialized] Vector2? m_MovePosition;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Degrees: the transform's rotation about z.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { var e = transform.eulerAngles; e.z = value; transform.eulerAngles = e; }
        }

        /// <summary>That of the attached circles and boxes, the mass spread by area.</summary>
        public float inertia
        {
            get
            {
                float area = 0f, moment = 0f;
                foreach (var c in GetComponentsInChildren<Collider2D>())
                {
                    if (c.attachedRigidbody != this || c is EdgeCollider2D) continue;
                    var p = c.WorldPoints();
                    float r = c.WorldRadius(), a, k;
                    if (c is CircleCollider2D) { a = Mathf.PI * r * r; k = r * r / 2f; }
                    else { float w = (p[1] - p[0]).magnitude, h = (p[2] - p[1]).magnitude; a = w * h; k = (w * w + h * h) / 12f; }
                    area += a;
                    moment += a * (k + ((p[0] + p[p.Length / 2]) / 2f - position).sqrMagnitude);
                }
                return area > 0f ? mass * moment / area : mass / 2f;
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else m_Force += force;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += torque / inertia * Mathf.Rad2Deg;
            else m_Torque += torque;
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            var arm = position - this.position;
            AddForce(force, mode);
            AddTorque(arm.x * force.y - arm.y * force.x, mode);
        }

        /// <summary>The body is moved there at the next physics step.</summary>
        public void MovePosition(Vector2 position) { m_MovePosition = position; }

        public void WakeUp() { }

        internal void Simulate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + m_Force / mass) * dt;
                velocity *= 1f / (1f + dt * drag);
                angularVelocity += m_Torque / inertia * Mathf.Rad2Deg * dt;
                angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            m_Force = Vector2.zero;
            m_Torque = 0f;
            if (m_MovePosition.HasValue || velocity != Vector2.zero) position = m_MovePosition ?? position + velocity * dt;
            if (angularVelocity != 0f) rotation += angularVelocity * dt;
            m_MovePosition = null;
        }
    }
}
