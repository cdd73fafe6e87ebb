/*
 * At Start, asks the configured RuntimePrefabSpawner to spawn, passing this object.
 */
using UnityEngine;

[AddComponentMenu("Apparators/Spawn Prefab On Start")]
public class SpawnPrefabOnStart : MonoBehaviour 
{
	[ExpandObject]
	public RuntimePrefabSpawner Spawner;
	// Use this for initialization
	void Start () 
	{
		Spawner.Spawn(gameObject);
	}
}
