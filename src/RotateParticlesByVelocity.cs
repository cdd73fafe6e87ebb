/*
 * Each LateUpdate, in edit mode too, reads the live particles and sets each one's rotation to the
 * negated angle of its velocity in the XY plane. It then writes them back.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotateParticlesByVelocity : MonoBehaviour 
{
	public ParticleSystem System;
	ParticleSystem.Particle[] Particles;
	
	void Start()
	{
	
	}
	
	void LateUpdate () 
	{
		if (Particles == null || Particles.Length != System.maxParticles)
		{
			// The buffer is reallocated only when maxParticles changes.
			Particles = new ParticleSystem.Particle[System.maxParticles];
		}
		
		System.GetParticles(Particles);
		
		int numParticles = System.particleCount;
		
		for (int i = 0; i < numParticles; ++i)
		{
			ParticleSystem.Particle particle = Particles[i];
			
			// Local-space velocities are turned into world space so that the angle is measured on
			// world axes.
			Vector3 velocityToUse = System.simulationSpace == ParticleSystemSimulationSpace.Local ? System.transform.localToWorldMatrix.MultiplyVector(particle.velocity) : particle.velocity;
			
			float angle = Mathf.Atan2(velocityToUse.y, velocityToUse.x) * Mathf.Rad2Deg;
			
			particle.rotation = -angle;
			
			Particles[i] = particle;
		}
		
		System.SetParticles(Particles, numParticles);
	}
}
