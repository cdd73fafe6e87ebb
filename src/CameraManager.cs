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
				mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraController>();
			return mainCamera;
		}
	}
}
