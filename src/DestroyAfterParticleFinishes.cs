/*
 * Each frame looks for a ParticleSystem on this object, falling back to its children, and destroys
 * the whole GameObject once the system is no longer alive. With no system found, nothing happens.
 */
using UnityEngine;

[AddComponentMenu("Animation/Destroy After ParticleSystem Finishes")]
public class DestroyAfterParticleFinishes : MonoBehaviour
{
	void Update()
	{
		var s = this.gameObject.GetComponent<ParticleSystem>();

		if(s == null)
			s = this.gameObject.GetComponentInChildren<ParticleSystem>();

		if(s != null)
		{
			if(!s.IsAlive())
			{
				GameObject.Destroy(this.gameObject);
			}
		}
	}
}
