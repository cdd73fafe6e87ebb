/*
 * Creates Prefab at each bumper contact point reported by the listened dispatcher, at the bumper's
 * depth. It is turned about Z toward the contact normal, on top of the prefab's own local
 * rotation.
 */
using UnityEngine;

/// <summary>
/// Spawns a prefab when this rigidbody sends an event
/// </summary>
[AddComponentMenu("Apparators/Spawn On Bump")]
public class SpawnOnBump : MonoBehaviour 
{
	public GameObject Prefab;
	
	[IUnifiedContainer]
	public IBumperEventDispatcherContainer ListenTo;
	
	void OnEnable()
	{
		if (ListenTo.Result != null)
		{
			ListenTo.Result.OnPlayerHitBumper += HandleOnPlayerHitBumper;
		}
	}
	
	void OnDisable()
	{
		if (ListenTo.Result != null)
		{
			ListenTo.Result.OnPlayerHitBumper -= HandleOnPlayerHitBumper;
		}
	}
	
	void HandleOnPlayerHitBumper(PhysicsBumper sender, BumperResult result)
	{
		if (Prefab != null)
		{
			Vector2 cp = result.ContactLocation;
			
			Vector2 normal = result.BumperNormal;
			
			// A normal of (0,1) gives 90 degrees, so an unrotated prefab's X axis ends up pointing
			// along the normal.
			float angle = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
			
			Quaternion rotation = Prefab.transform.localRotation * Quaternion.Euler(0.0f, 0.0f, angle);
			
			Instantiate(Prefab, new Vector3(cp.x, cp.y, sender.transform.position.z), rotation);
		}
	}
}
