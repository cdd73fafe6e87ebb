/*
 * Spawns a prefab through a RuntimePrefabSpawner, either once when enabled or repeatedly on a
 * random timer. Intervals are drawn between the lower and upper limits and can be floored to whole
 * seconds. Each spawned object can be given a Rigidbody2D and a starting velocity.
 */
using UnityEngine;

public class ConfigurableSpawner: MonoBehaviour
{
	
	[SerializeField]
	private bool spawnContinuously;
	[Range(0f, 60f)]
	[SerializeField]
	private float timeInterval;
	
	[SerializeField]
	private bool floorInterval;
	
	[Range(0f, 60f)]
	[SerializeField]
	private float upperLimitForInterval;
	[Range(0f, 60f)]
	[SerializeField]
	private float lowerLimitForInterval;
	
	[SerializeField]
	private RuntimePrefabSpawner prefabToSpawn;
	[SerializeField]
	private bool enablePhysics;
	[SerializeField]
	private Vector2 velocityOnSpawn;
	
	private float timer;
	
	private void Start ()
	{
	}
	
	private void OnEnable()
	{
		// The serialized timeInterval is replaced by a fresh random draw every time the component
		// is enabled.
		timeInterval = GetNewInterval (lowerLimitForInterval, upperLimitForInterval, floorInterval);
		timer = timeInterval;
		if (!spawnContinuously) {
			InstantiatePrefab ();
		}
	}

	private void Update ()
	{
		timer -= Time.smoothDeltaTime;
		if (spawnContinuously && timer <= 0) {
			InstantiatePrefab ();
			timer = GetNewInterval (lowerLimitForInterval, upperLimitForInterval, floorInterval);
		}
	}
	
	private void EnablePhysics (GameObject go)
	{
		// A body is added only when the object has none; the second check then sets the velocity
		// on the new or existing body.
		if (enablePhysics && !go.rigidbody2D) {
			go.AddComponent<Rigidbody2D> ();	
		}
		
		if (enablePhysics && go.rigidbody2D) {
			go.rigidbody2D.velocity = velocityOnSpawn;
		}
	}
	
	private void InstantiatePrefab ()
	{
		var go = prefabToSpawn.Spawn(gameObject);


		EnablePhysics (go);
	}
	
	/// <summary>
	/// For example, limits 2 and 5 give a value in that range, and with floor set, 3.7 becomes 3.
	/// If lower exceeds upper the result is infinity, so the timer never reaches zero.
	/// </summary>
	private float GetNewInterval (float lowerLimit, float upperLimit, bool floor)
	{
		float returnValue = 0.0f;
		
		if (lowerLimit <= upperLimit) {
			returnValue = Random.Range (lowerLimit, upperLimit);
		} else {
			returnValue = Mathf.Infinity;	
		}
		
		if (floor) {
			return Mathf.Floor (returnValue);
		} else {
			return returnValue;
		}
	}
}
