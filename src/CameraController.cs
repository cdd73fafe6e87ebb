using UnityEngine;

/// <summary>
/// Sits on the main camera and eases it toward the heading of its current target. Without a target
/// the camera stays where it is.
/// </summary>
public class CameraController : MonoBehaviour
{
	public CameraConfigDimension Movement = new CameraConfigDimension(0.3f, Mathf.Infinity);

	/// <summary>
	/// Null when nothing is targeted; a target source sets itself here.
	/// </summary>
	public ICameraTargetInfoSource CurrentTargetInfo { get; set; }

	PositionSpringDamper Move = new PositionSpringDamper();
	Vector3 TurnVelocity;

	public CameraHeading CurrentHeading
	{
		get { return new CameraHeading(transform.position, transform.eulerAngles); }
	}

	public bool CameraPositionMatchesTarget
	{
		get { return CurrentTargetInfo == null || Vector3.Distance(transform.position, TargetHeading.CameraPosition) < 0.01f; }
	}

	CameraHeading TargetHeading
	{
		get { return CameraHeading.FromTargetInfo(camera, CurrentTargetInfo.TargetInfo); }
	}

	/// <summary>
	/// Snaps the camera to the target's heading; following goes on from there at rest.
	/// </summary>
	public void JumpTo(CameraTargetInfo info)
	{
		CameraHeading heading = CameraHeading.FromTargetInfo(camera, info);
		transform.position = heading.CameraPosition;
		transform.eulerAngles = heading.CameraEulers;
		Move = new PositionSpringDamper();
		TurnVelocity = Vector3.zero;
	}

	void LateUpdate()
	{
		if (CurrentTargetInfo == null)
			return;

		CameraHeading heading = TargetHeading;
		Move.SetFromCameraDimension(Movement);
		Move.Current = transform.position;
		Move.Target = heading.CameraPosition;
		transform.position = Move.Update(Time.deltaTime);

		Vector3 eulers = transform.eulerAngles;
		transform.eulerAngles = new Vector3(
			Mathf.SmoothDampAngle(eulers.x, heading.CameraEulers.x, ref TurnVelocity.x, Movement.SmoothTime),
			Mathf.SmoothDampAngle(eulers.y, heading.CameraEulers.y, ref TurnVelocity.y, Movement.SmoothTime),
			Mathf.SmoothDampAngle(eulers.z, heading.CameraEulers.z, ref TurnVelocity.z, Movement.SmoothTime));
	}
}
