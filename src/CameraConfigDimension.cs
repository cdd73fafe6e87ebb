/// <summary>
/// Smoothing of one value: about how long a damper takes to reach its target, and its top speed.
/// </summary>
[System.Serializable]
public class CameraConfigDimension
{
	public float SmoothTime;
	public float MaxVelocity;

	public CameraConfigDimension()
	{
	}

	public CameraConfigDimension(float smoothTime, float maxVelocity)
	{
		SmoothTime = smoothTime;
		MaxVelocity = maxVelocity;
	}
}
