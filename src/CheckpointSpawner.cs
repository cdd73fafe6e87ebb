using UnityEngine;

/// <summary>
/// Sits on a checkpoint's player spawner: when its scene starts, spawns the player through that
/// spawner if the checkpoint on it or above it is where the player is to spawn.
/// </summary>
public class CheckpointSpawner : MonoBehaviour
{
	void Start()
	{
		PlayerStateManager states = Singleton<GameController>.Instance.PlayerStateManager;
		if (states.ShouldSpawn(gameObject.GetGameInterfaceInParents<ILevelCheckpointSource>().LevelCheckpoint))
		{
			gameObject.GetGameInterface<IPlayerSpawner>().SpawnPlayer(states);
		}
	}
}
