// Stand-in of the Unity engine: a particle system, only what the game's code uses. It emits nothing
// by itself: particles come from Emit or SetParticles, move by their velocity and die at the end of
// their lifetime as frames are rendered. A looping system stays alive, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        Local = 0
    }

    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float rotation { get; set; }
            /// <summary>The seconds it has left to live.</summary>
            public float lifetime { get; set; }
        }

        [NonSerialized] readonly List<Particle> m_Particles = new List<Particle>();
        [NonSerialized] float m_Time;

        public int maxParticles { get; } = 1000;
        public ParticleSystemSimulationSpace simulationSpace { get; }
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public int particleCount { get { return m_Particles.Count; } }

        /// <summary>True while it has particles, or while it loops or its duration has not run out.</summary>
        public bool IsAlive()
        {
            return m_Particles.Count > 0 || loop || m_Time < duration;
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && m_Particles.Count < maxParticles; i++)
                m_Particles.Add(new Particle { lifetime = startLifetime });
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            for (int i = 0; i < size && i < maxParticles; i++) m_Particles.Add(particles[i]);
        }

        internal void Advance(float deltaTime)
        {
            m_Time += deltaTime;
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                var p = m_Particles[i];
                p.lifetime -= deltaTime;
                p.position += p.velocity * deltaTime;
                if (p.lifetime > 0f) m_Particles[i] = p;
                else m_Particles.RemoveAt(i);
            }
        }
    }
}
