/*
 * Instantiates a player prefab at the spawn location with identity rotation and returns the copy's
 * IPlayer, or null when there is no prefab.
 */
using UnityEngine;

public class PlayerFactory : MonoBehaviour , IPlayerFactory
{
	public PlayerBehaviour Player;
	public IPlayer Spawn( IPlayerSpawnInfo info )
	{
		return Spawn( Player, info );
	}

	public static IPlayer Spawn( IPlayer prefab, IPlayerSpawnInfo info )
	{
		if ( prefab != null )
		{
			var instantiated = (GameObject) GameObject.Instantiate(
				prefab.gameObject,
				info.Location,
				Quaternion.identity );
			if ( instantiated != null )
			{
				return instantiated.GetGameInterface<IPlayer>();
			}
		}
		return null;
	}
}
