/*
 * Each frame copies the apparator's current hit count into the integer animator parameter
 * HitCounter.
 */
using UnityEngine;

[AddComponentMenu("Animation/Renderer Apparate Bumper")]
public class RendererApparateBumper : MonoBehaviour 
{
	public BehaviourApparateBumper Apparator;
	
	[LimitAnimParameter(LimitAnimParameterType.Int)]
	public AnimParameterSelector HitCounter;

	void Update () 
	{
		HitCounter.ApplyInteger(Apparator.CurrentHits);
	}
}
