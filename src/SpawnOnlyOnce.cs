/*
 * Destroys its object in Awake if any scene transition has already happened. It also does so if
 * the object holds a PlayerBehaviour set to become main player while a different main player
 * already exists.
 */
using UnityEngine;

[AddComponentMenu("Apparators/Spawn Only Once")]
public class SpawnOnlyOnce : MonoBehaviour {

	void Awake () 
	{
		if (Singleton<GameController>.Instance.SceneGraphManager.NumTransitions > 0 || IsDuplicateMainPlayer)
		{
			DestroyImmediate(gameObject);
		}
	}
	
	bool IsDuplicateMainPlayer
	{
		get
		{
			PlayerBehaviour existingPlayer = gameObject.GetComponent<PlayerBehaviour>();
			
			if (existingPlayer != null && existingPlayer.MakeMainPlayer)
			{
				if (Singleton<GameController>.Instance.PlayerStateManager.MainPlayer != null && Singleton<GameController>.Instance.PlayerStateManager.MainPlayer != existingPlayer)
				{
					return true;
				}
			}
			return false;
		}
	}
}
