/*
 * A float smoother that hands Mathf.SmoothDamp to SmoothDamper as its step function.
 */
using UnityEngine;

public class NumberSpringDamper : SmoothDamper<float>
{
	public NumberSpringDamper() : base(Mathf.SmoothDamp)
	{
	}
}
