/*
 * Destroys its GameObject when any listened-to dispatcher sends a positive action. Pending actions
 * only restart a coroutine, which waits one frame and then consumes the positive actions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Action Components/Destroy On Action")]
public class DestroyOnAction : MonoBehaviour
{
	[SerializeField, k2.IUnifiedContainer]
	private List<IActionDispatcherContainer>		ListenTo;

	private ActionConsumer Consumer;

	void Awake()
	{
		Consumer							= this.AddConsumerListeningToAll(ListenTo);
		Consumer.OnPendingActionsDelegate	= HandleSpawn;
	}

	void OnDestroy()
	{
		Consumer.OnPendingActionsDelegate = null;
	}

	void HandleSpawn()
	{
		this.RescheduleCoroutine("ScheduleSpawn");
	}

	IEnumerator ScheduleSpawn()
	{
		// Restarting and waiting a frame means several actions arriving close together lead to one
		// check.
		yield return null;

		// Destroy self if at least one positive action is caught.
		if(Consumer.ConsumePositiveActions() > 0)
		{
			Destroy(this.gameObject);
		}
	}
}
