/*
 * Asset data: priority, dilation dimension and a time scale defaulting to 1.
 */
using UnityEngine;

public class TimeDilationConfig : ScriptableObject
{
    public float Priority;
	public CameraConfigDimension Dilation = new CameraConfigDimension();

	public float TimeScale = 1.0f;

}
