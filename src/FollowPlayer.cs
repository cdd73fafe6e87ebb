/*
 * Each frame moves this object toward the main player through a spring damper configured from a
 * camera dimension. With a spline set, the target is the spline point nearest the player; until
 * the spline is initialized, the target stays at the current position. Without a spline, the
 * target is the player's position.
 */
using UnityEngine;

[AddComponentMenu("Pinball/Follow Player")]
public class FollowPlayer : MonoBehaviour
{
	public CurvySpline					OnSpline;
	public CameraConfigDimension		Movement;
	
	private PositionSpringDamper        MoveConfig = new PositionSpringDamper();

	void Update()
	{
		var p = GameController.Instance.PlayerStateManager.MainPlayer;

		if(p != null)
		{
			var g = p.gameObject;

			// Current and target are reset to the actual position every frame, so the damper
			// always starts from where the object is.
			MoveConfig.Current = transform.position;
			MoveConfig.Target = transform.position;
			MoveConfig.SetFromCameraDimension(Movement);

			if(OnSpline != null)
			{
				if(OnSpline.IsInitialized)
				{
					var nearestTF = OnSpline.GetNearestPointTF(g.transform.position);
					MoveConfig.Target = OnSpline.Interpolate(nearestTF);
				}
			}
			else
			{
				MoveConfig.Target = g.transform.position;
			}

			transform.position = MoveConfig.Update(Time.deltaTime);
		}
	}
}
