using UnityEngine;

/// <summary>
/// A camera's position and angles.
/// </summary>
public struct CameraHeading
{
	public Vector3 CameraPosition;
	public Vector3 CameraEulers;

	public CameraHeading(Vector3 position, Vector3 eulers)
	{
		CameraPosition = position;
		CameraEulers = eulers;
	}

	/// <summary>
	/// The heading the camera takes for a target: the target's capture pose.
	/// </summary>
	public static CameraHeading FromTargetInfo(Camera camera, CameraTargetInfo info)
	{
		return new CameraHeading(info.CapturePosition, info.CaptureEulers);
	}
}
