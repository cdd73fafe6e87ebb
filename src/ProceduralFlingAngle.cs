/*
 * Gives a fling direction in degrees through IAngle. The base angle is the direction of
 * TargetPosition, either as given, turned by the rotation saved in Awake, or turned by the current
 * rotation. When RandomAngleRange is above zero, the angle swings back and forth across that range
 * over time, and Start sets where in the swing it begins.
 */
using UnityEngine;

[AddComponentMenu("Pinball/Procedural Fling Angle")]
public class ProceduralFlingAngle : MonoBehaviour, IAngle, GameInterfaceSource<IAngle>
{
	public bool FixedAngle;
	
	public Vector3 TargetPosition = new Vector3(1.0f, 0.0f, 0.0f);

	public bool UseInitialRotation = true;

	Quaternion InitialRotation = Quaternion.identity;

	public float AngleRotationSpeed = 15.0f;

	public float RandomAngleRange = 0.0f;
	
	float CurrentAngleOffset = 0.25f;

	float time = 0.0f;
	float StartingAngleOffset;
	
	public float Angle
	{
		get
		{
			if (RandomAngleRange > 0.0f)
			{
				// The phase grows by AngleRotationSpeed*0.5/RandomAngleRange per second and wraps
				// to [0,1). With speed 15 and range 20 it grows 0.375 per second, so one full
				// swing takes about 2.7 seconds.
				CurrentAngleOffset = (StartingAngleOffset + AngleRotationSpeed * 0.5f * (Time.time - time) / RandomAngleRange) % 1.0f;
			}
			else
			{
				CurrentAngleOffset = 0.0f;
			}
			
			Vector3 rotatedTarget = new Vector3(0.0f, 0.0f, 0.0f);
			
			if (FixedAngle)
			{
				rotatedTarget = TargetPosition;
			}
			else if (UseInitialRotation)
			{
				rotatedTarget = InitialRotation * TargetPosition;
			}
			else
			{
				rotatedTarget = transform.rotation * TargetPosition;
			}

			// Abs(offset-0.5)*2 is a triangle wave that runs from 1 down to 0 and back to 1. The
			// result therefore moves from base+range/2 at offset 0 to base-range/2 at offset 0.5.
			return Mathf.Atan2(rotatedTarget.y, rotatedTarget.x) * Mathf.Rad2Deg - RandomAngleRange * 0.5f + RandomAngleRange * Mathf.Abs(CurrentAngleOffset - 0.5f) * 2.0f;
		}
	}
	
	public IAngle GameInterface { get { return this; } }
	
	void Start()
	{
		time = Time.time;
		StartingAngleOffset = Mathf.Repeat(transform.rotation.z, 1.0f);
	}
	
	void Awake()
	{
		InitialRotation = transform.rotation;
	}
}
