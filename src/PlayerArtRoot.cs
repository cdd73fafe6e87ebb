using UnityEngine;

/// <summary>
/// Marks where a player's class art is placed under the player body.
/// </summary>
public class PlayerArtRoot : MonoBehaviour
{
	/// <summary>
	/// The player that owns this art root: the nearest PlayerBehaviour on it or above it.
	/// </summary>
	public PlayerBehaviour PlayerParent
	{
		get { return GetComponentInParent<PlayerBehaviour>(); }
	}
}
