/*
 * Reports whether the player profile has recorded the level checkpoint taken from a checkpoint
 * source, which is either assigned or found among the parents.
 */
using UnityEngine;

public class CheckpointUnlockedDispatcher : StateDispatcherBase
{
	[SerializeField] ILevelCheckpointSourceContainer CheckpointSourceOverride = new ILevelCheckpointSourceContainer();

	public ILevelCheckpointSource LevelCheckPoint {
		get {
			return CheckpointSourceOverride.Result;
		}
		set {
			// Re-evaluates only when a different source is assigned, so repeated assignment of the
			// same source does nothing.
			if(value != CheckpointSourceOverride.Result)
			{
				CheckpointSourceOverride.Result = value;
				UpdateLogic();
			}
		}
	}


	protected override void Start ()
	{
		// The parent lookup runs before base.Start so the first evaluation already sees the found
		// source.
		if(CheckpointSourceOverride.Result == null)
			CheckpointSourceOverride.Result = gameObject.GetGameInterfaceInParents<ILevelCheckpointSource>();
		base.Start();
	}

	protected override bool CheckUnlocked ()
	{
		// No source, or a source without a checkpoint, counts as locked.
		if(CheckpointSourceOverride.Result == null || CheckpointSourceOverride.Result.LevelCheckpoint == null) return false;
		return PlayerProfileManager.Instance.Current.CheckCheckpoint(CheckpointSourceOverride.Result.LevelCheckpoint.ID);
	}
}
