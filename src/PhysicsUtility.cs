using UnityEngine;

public static class PhysicsUtility
{
	public struct MoveRigidBody2DInfo
	{
		public Vector2 Position;
		public float Angle;
		public float TeleportAboveVelocity;
		public float DeltaTime;

		public MoveRigidBody2DInfo(Vector2 position, float angle, float teleportAboveVelocity, float deltaTime)
		{
			Position = position;
			Angle = angle;
			TeleportAboveVelocity = teleportAboveVelocity;
			DeltaTime = deltaTime;
		}
	}

	public static Vector2 AverageNormals(Collision2D col)
	{
		Vector2 ret = Vector2.zero;
		foreach (var contact in col.contacts)
		{
			ret += contact.normal;
		}
		ret.Normalize();
		return ret;
	}

	public static Vector2 AverageLocation(Collision2D col)
	{
		Vector2 ret = Vector2.zero;
		foreach (var contact in col.contacts)
		{
			ret += contact.point;
		}
		return ret / col.contacts.Length;
	}

	/// <summary>
	/// Sets the velocities that carry the body to the pose within DeltaTime, so what it touches
	/// feels it move; when that takes more than TeleportAboveVelocity it jumps there instead.
	/// </summary>
	public static void MoveRigidBody2D(Rigidbody2D body, MoveRigidBody2DInfo info)
	{
		Vector2 move = info.Position - (Vector2)body.transform.position;
		if (info.DeltaTime <= 0f || move.magnitude / info.DeltaTime > info.TeleportAboveVelocity)
		{
			body.transform.position = new Vector3(info.Position.x, info.Position.y, body.transform.position.z);
			body.rotation = info.Angle;
			body.velocity = Vector2.zero;
			body.angularVelocity = 0f;
		}
		else
		{
			body.velocity = move / info.DeltaTime;
			body.angularVelocity = Mathf.DeltaAngle(body.rotation, info.Angle) / info.DeltaTime;
		}
	}
}
