using UnityEngine;

/// <summary>
/// The main camera's target while this is enabled: the camera captures from this object's position
/// at its angles.
/// </summary>
public class CameraTarget : MonoBehaviour, ICameraTargetInfoSource
{
	CameraController TargetingCamera;

	public CameraTargetInfo TargetInfo
	{
		get { return new CameraTargetInfo { CapturePosition = transform.position, CaptureEulers = transform.eulerAngles }; }
	}

	void OnEnable()
	{
		TargetingCamera = GameController.Instance.CameraManager.MainCamera;
		TargetingCamera.CurrentTargetInfo = this;
	}

	/// <summary>
	/// Clears the camera's target only if it is still this one, so a target enabled since keeps it.
	/// </summary>
	void OnDisable()
	{
		if (TargetingCamera != null && TargetingCamera.CurrentTargetInfo == this)
			TargetingCamera.CurrentTargetInfo = null;
	}
}
