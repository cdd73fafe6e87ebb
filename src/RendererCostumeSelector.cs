/*
 * Plays ProximityState with a damped value in [0,1]. The target is 1 while cannons are out;
 * otherwise it grows as the nearest player inside the proximity collider nears this object's
 * position, and it is 0 when no player is inside.
 */
using UnityEngine;

public class RendererCostumeSelector : MonoBehaviour 
{
	public AnimStateHandle ProximityState;
	public CircleCollider2D ProximityCollider;
	PhysicsZoneHandler ProximityZoneHandler;
	
	[SerializeField]
	[IUnifiedContainer]
	IBooleanDispatcherContainer CannonsArtOut;
	
	public CameraConfigDimension ProximityConfig = new CameraConfigDimension(0.0f, 0.0f);
	NumberSpringDamper Damper = new NumberSpringDamper();
	
	
	public bool CannonsAreActive
	{
		get
		{
			if (CannonsArtOut.Result != null && CannonsArtOut.Result.IsEnabled)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	
	void Awake()
	{
		if (ProximityCollider != null)
		{
			// Without a collider the proximity branch never runs, so the target is 0 unless
			// cannons are active.
			ProximityZoneHandler = ProximityCollider.GetOrAddPhysicsZoneHandler(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		if (CannonsAreActive)
		{
			Damper.Target = 1.0f;
		}
		else if (ProximityZoneHandler != null && ProximityZoneHandler.PlayersTouchingCount > 0)
		{
			float closestPlayer = float.MaxValue;
			
			foreach (IPlayer player in ProximityZoneHandler.PlayersTouching)
			{
				closestPlayer = Mathf.Min(closestPlayer, ((Vector2)player.Position - (Vector2)transform.position).magnitude);
			}
			// The collider's widest half-size is used as the reach; a player 1 unit away with a size
			// of 4 gives a target of 0.5.
			float maxRadius = Mathf.Max(0.0f, ProximityCollider.bounds.extents.x, ProximityCollider.bounds.extents.y);
			
			Damper.Target = Mathf.Max(0.0f, 1.0f - (closestPlayer / maxRadius));
		}
		else
		{
			Damper.Target = 0.0f;
		}
		
		// The spring settings are applied again every frame, so changes to ProximityConfig take
		// effect on the next frame.
		Damper.SetFromCameraDimension(ProximityConfig);
		
		// The smoothed value returned by Damper.Update sets the state's time.
		ProximityState.SetTimeInState(Damper.Update(Time.deltaTime));
	}
}
