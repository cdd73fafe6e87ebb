using UnityEngine;

/// <summary>
/// The pose a camera target asks for: where the camera captures from and at what angles. A struct,
/// so a caller can change a copy without moving the target.
/// </summary>
public struct CameraTargetInfo
{
	public Vector3 CapturePosition;
	public Vector3 CaptureEulers;
}
