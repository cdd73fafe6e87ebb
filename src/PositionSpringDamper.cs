using UnityEngine;

public class PositionSpringDamper : SmoothDamper<Vector3>
{
	public PositionSpringDamper() : base(SmoothDamp)
	{
	}

	/// <summary>
	/// Damps each axis on its own, so MaxSpeed limits each axis rather than the whole vector.
	/// </summary>
	static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime, float maxSpeed, float deltaTime)
	{
		return new Vector3(
			Mathf.SmoothDamp(current.x, target.x, ref velocity.x, smoothTime, maxSpeed, deltaTime),
			Mathf.SmoothDamp(current.y, target.y, ref velocity.y, smoothTime, maxSpeed, deltaTime),
			Mathf.SmoothDamp(current.z, target.z, ref velocity.z, smoothTime, maxSpeed, deltaTime));
	}
}
