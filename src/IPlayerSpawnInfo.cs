using UnityEngine;

/// <summary>
/// Where a player is spawned.
/// </summary>
public class IPlayerSpawnInfo
{
	public Vector3 Location;

	public IPlayerSpawnInfo(Vector3 location)
	{
		Location = location;
	}
}
