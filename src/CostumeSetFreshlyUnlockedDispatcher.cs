/*
 * Becomes true only when the costume set gets unlocked after this component starts. If the set is
 * already unlocked at Start, or missing from the database, the value stays false. Otherwise a
 * coroutine polls the profile each frame until the unlock appears.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Action Dispatchers/Costume Set Freshly Unlocked Dispatcher")]
public class CostumeSetFreshlyUnlockedDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {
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

	void Start()
	{
		if(Set.ExistsInDatabase() && !PlayerProfileManager.Instance.Current.CheckCostumeSet(Set.ID))
		{
			StartCoroutine(CheckFlag());
		}
	}

	IEnumerator CheckFlag()
	{
		// Checks once per frame; the loop has no timeout and ends only when the profile reports
		// the set.
		while(!PlayerProfileManager.Instance.Current.CheckCostumeSet(Set.ID))
			yield return null;
		
		// Dispatches a single true event, after which the coroutine finishes.
		Logic.SetEnabled(this, this, true);
	}
}
