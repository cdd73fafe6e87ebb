using UnityEngine;

/// <summary>
/// Finds the camera controller on the object tagged MainCamera, which GameController spawns from
/// "Prefabs/MainCamera" when the scene has none.
/// </summary>
public class CameraManager : MonoBehaviour
{
	CameraController mainCamera;

	public CameraController MainCamera
	{
		get
		{
			if (mainCamera == null)
			{
				GameObject cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
				if (cameraObject != null)
					mainCamera = cameraObject.GetComponent<CameraController>();
			}
			return mainCamera;
		}
	}
}
