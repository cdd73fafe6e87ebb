/*
 * Makes a spline's control points bob when the player enters a physics zone. Start records each
 * point's position with a spring damper, the zone handler adds disturbance by player speed and
 * distance, and Update drives each damper toward the original position plus a vertical sine offset
 * scaled by that disturbance, which then decays linearly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Animation/Buoy Controller")]
public class BuoyController : MonoBehaviour {

	public CurvySpline Spline;
	public Collider2D ColliderOverride;
	public CameraConfigDimension Damping;

	public AnimationCurve Amplitude = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve DisturbanceFallout = AnimationCurve.Linear(0f, 1f, 1f, 0f);
	public float MaxAmplitude = 2f;
	public float MaxDist = 5f;

	public float MaxTranslate = 50f;
	public float DisturbanceDec = 1f;
	public float Viscosity = 1f;

	[Tooltip("The world distance above which a spline segment will adjust its position to match the fluid simulation")]
	public float DistanceThreshold = 0.01f;

	private List<BuoySegmentInfo> Infos = new List<BuoySegmentInfo>();

	private PhysicsZoneHandler ZoneHandler;

	void Awake() {
		// Add a physics zone handler to the user-specified collider if there is one, otherwise use the one on this gameobject
		if (ColliderOverride != null) {
			ZoneHandler = ColliderOverride.GetOrAddPhysicsZoneHandler();
		} else {
			ZoneHandler = this.GetOrAddPhysicsZoneHandler();
		}
		ZoneHandler.OnPlayerEnteredZone += HandleOnPlayerEnteredZone;
	}

	void OnDestroy() {
		ZoneHandler.OnPlayerEnteredZone -= HandleOnPlayerEnteredZone;
	}

	void Start () {

		// RefreshImmediately runs first so ControlPoints is filled before the loop below reads it.
		if (Spline != null && !Spline.IsInitialized)
		{
			Spline.RefreshImmediately();
		}

		// Without a spline there are no control points to move.
		if (Spline == null)
			return;
		foreach (CurvySplineSegment seg in Spline.ControlPoints) {
			// Infos keeps the order of ControlPoints, and the zone handler relies on it by
			// indexing Infos with the same running count.
			Infos.Add(new BuoySegmentInfo(seg.transform.position, seg, Damping));
		}
	}

	void Update () {
		for (int i = 0; i < Infos.Count; i++) {
			// Even and odd points swing in opposite directions, so neighbouring points move
			// against each other.
			Infos[i].PositionDamper.Target = Infos[i].OriginalPos + new Vector3(0f, Mathf.Sin(Time.time*Viscosity)*(i % 2 == 0 ? 1 : -1)*Infos[i].CurrentDisturbance, 0f);
			Vector3 newPos = Infos[i].PositionDamper.Update(Time.deltaTime);
			// Moves smaller than DistanceThreshold are skipped, so a settled point does not update
			// the spline every frame.
			if (Vector3.Distance(Infos[i].segment.Position, newPos) > DistanceThreshold) {
				Infos[i].segment.Position = newPos;
			}
			Infos[i].CurrentDisturbance = Mathf.Max(0f, Infos[i].CurrentDisturbance - DisturbanceDec*Time.deltaTime);
		}
	}

	void HandleOnPlayerEnteredZone (PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
	{
		if (Spline == null)
			return;
		int i = 0;
		
		foreach(CurvySplineSegment seg in Spline.ControlPoints) {
			float dist = Vector3.Distance(info.Player.Position, seg.Position);
			// The check keeps both divisions from dividing by zero. With the default linear
			// curves, speed 25 over MaxTranslate 50 gives 0.5, times MaxAmplitude 2 is 1; distance
			// 2.5 over MaxDist 5 gives fallout 0.5, adding 0.5, which DisturbanceDec 1 removes in
			// half a second.
			if (MaxTranslate != 0 && MaxDist != 0) {
				Infos[i].CurrentDisturbance += Amplitude.Evaluate(info.Player.Velocity.magnitude/MaxTranslate)*MaxAmplitude*DisturbanceFallout.Evaluate(dist/MaxDist);
			} 
			i++;
		}
	}

	private class BuoySegmentInfo {
		public readonly Vector3 OriginalPos;
		public float CurrentDisturbance;
		public CurvySplineSegment segment;

		public BuoySegmentInfo(Vector3 mPos, CurvySplineSegment mSeg, CameraConfigDimension damping) {
			OriginalPos = mPos;
			segment = mSeg;
			PositionDamper = new PositionSpringDamper();
			PositionDamper.Current = mPos;
			PositionDamper.SetFromCameraDimension(damping);
		}
		public PositionSpringDamper PositionDamper;
	}
}
