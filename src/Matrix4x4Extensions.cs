using UnityEngine;

public static class Matrix4x4Extensions
{
	/// <summary>
	/// The rotation of the matrix, taken from where it turns the forward and up axes.
	/// </summary>
	public static Quaternion QuaternionFromMatrix(this Matrix4x4 m)
	{
		return Quaternion.LookRotation(m.MultiplyVector(Vector3.forward), m.MultiplyVector(Vector3.up));
	}
}
