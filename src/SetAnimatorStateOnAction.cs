/*
 * When any listened dispatcher sends actions, waits until the end of the frame. If any positive
 * actions were pending, it then sets the animator state's time to TimeInState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Animation/Action -> Set State")]
public class SetAnimatorStateOnAction : MonoBehaviour 
{
	public AnimStateHandle animStat;
	
	[SerializeField]
	[IUnifiedContainer]
	List<IActionDispatcherContainer> ListenTo;
	
	public float TimeInState;
	
	ActionConsumer Consumer;
	
	// Use this for initialization
	void Awake () 
	{
		Consumer = this.AddConsumerListeningToAll(ListenTo);
	}
	
	void OnEnable()
	{
		Consumer.OnPendingActionsDelegate = HandleAction;
	}
	
	void OnDisable()
	{
		Consumer.OnPendingActionsDelegate = null;
	}
	
	void HandleAction()
	{
		this.RescheduleCoroutine("ConsumeActions");
	}
	
	IEnumerator ConsumeActions()
	{
		// Consuming after WaitForEndOfFrame takes in all actions sent during the frame in one
		// pass.
		yield return new WaitForEndOfFrame();
		
		if (Consumer.ConsumePositiveActions() > 0)
		{
			animStat.SetTimeInState(TimeInState);
		}
	}
}
