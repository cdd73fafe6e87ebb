/*
 * Unlocks the assigned checkpoint on the current profile one frame after any listened dispatcher
 * delivers a positive action.
 */
using UnityEngine;
using System.Collections;

public class UnlockCheckpoint : MonoBehaviour {

	public LevelCheckPoint Checkpoint;

	[IUnifiedContainer, SerializeField]
	private System.Collections.Generic.List<IActionDispatcherContainer> ListenTo;

	private ActionConsumer Consumer;

	void Awake()
	{
		Consumer = this.AddConsumerListeningToAll(ListenTo);
	}

	void OnEnable()
	{
		// Actions are handled only while the component is enabled.
		Consumer.OnPendingActionsDelegate = HandleAction;
	}

	void OnDisable()
	{
		Consumer.OnPendingActionsDelegate = null;
	}

	private void HandleAction()
	{
		// Only positive actions trigger the unlock; others are consumed and ignored.
		if( Consumer.ConsumePositiveActions() > 0)
		{
			this.RescheduleCoroutine("ScheduleTrigger");
		}
	}
	
	IEnumerator ScheduleTrigger() 
	{
		// delay one frame
		yield return null;

		// Checked first, so a checkpoint that is already unlocked is not unlocked again.
		if(!PlayerProfileManager.Instance.Current.CheckCheckpoint(Checkpoint.ID))
		{
			PlayerProfileManager.Instance.Current.UnlockCheckpoint(Checkpoint.ID);
		}
	}
}
