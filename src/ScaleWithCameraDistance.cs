/*
 * Under a perspective camera, keeps an object's on-screen size from shrinking beyond MaxCameraDist
 * by multiplying its initial scale by depth/MaxCameraDist. Under an orthographic camera it keeps
 * the initial scale.
 */
using UnityEngine;

public class ScaleWithCameraDistance : MonoBehaviour 
{
	void Awake()
	{
		InitialLocalScale = transform.localScale;
	}

	Vector3 InitialLocalScale;
	
	public float MaxCameraDist = 50.0f;
	
	void LateUpdate () 
	{
		float scale = 1.0f;
		Camera camera = Singleton<GameController>.Instance.CameraManager.MainCamera.camera;
		if (!camera.isOrthoGraphic)
		{
			float distanceFromCamera = Vector3.Dot(transform.position - camera.transform.position, camera.transform.forward);
			
			// Nearer than MaxCameraDist, at the camera or behind it, the scale stays 1.
			scale = Mathf.InverseLerp(0.0f, Mathf.Max(distanceFromCamera, MaxCameraDist), MaxCameraDist);
		}
		
		// For example, with MaxCameraDist 50 at depth 100 the scale is 0.5, which doubles the
		// initial scale.
		transform.localScale = InitialLocalScale / scale;
	}
}
