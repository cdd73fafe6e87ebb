/*
 * Becomes true when the costume set is unlocked, whether before start-up or later. Awake enables
 * it right away for an already-unlocked set. OnEnable starts polling when it is still false. Awake
 * runs before OnEnable, so a set that is already unlocked skips the polling.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Action Dispatchers/Costume Set Is Unlocked Dispatcher")]
public class CostumeSetIsUnlockedDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {
	public CostumeSet Set;
	BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();
	
	public void AddBooleanConsumer(BooleanConsumer c)
	{
		Logic.AddBooleanConsumer(c);
	}
	public void RemoveBooleanConsumer(BooleanConsumer c)
	{
		Logic.RemoveBooleanConsumer(c);
	}
	public void AddActionConsumer(ActionConsumer c)
	{
		Logic.AddActionConsumer(c);
	}
	public void RemoveActionConsumer(ActionConsumer c)
	{
		Logic.RemoveActionConsumer(c);
	}

	public bool IsEnabled {
		get { return Logic.IsEnabled; }
	}
	
	public ActionDispatcherState CurrentState {
		get { return Logic.CurrentState; }
	}

	void Awake()
	{
		if(Set.ExistsInDatabase() && PlayerProfileManager.Instance.Current.CheckCostumeSet(Set.ID))
			Logic.SetEnabled(this, this, true);
	}

	void OnEnable()
	{
		// Runs on every enable while still false, passing the polling coroutine by name to
		// RescheduleCoroutine.
		if(Set.ExistsInDatabase() && !Logic.IsEnabled)
			this.RescheduleCoroutine("CheckFlag");
	}

	IEnumerator CheckFlag()
	{
		// Polls once per frame until the profile reports the set, then dispatches true once.
		while(!PlayerProfileManager.Instance.Current.CheckCostumeSet(Set.ID))
			yield return null;
		
		Logic.SetEnabled(this, this, true);
	}
}
