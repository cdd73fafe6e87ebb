using UnityEngine;

public static class IPlayerExtensions
{
	/// <summary>
	/// A force held for deltaTime, given to the player as the impulse force * deltaTime.
	/// </summary>
	public static void ApplyForce(this IPlayer p, Vector2 force, float deltaTime)
	{
		p.ApplyImpulse(force * deltaTime);
	}
}
