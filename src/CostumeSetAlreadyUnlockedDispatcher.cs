/*
 * Becomes true if the player profile already holds the costume set when the component starts up,
 * checked in both Awake and Start. The value is only ever set to true, and a later unlock during
 * play is not detected.
 */
using UnityEngine;

[AddComponentMenu("Action Dispatchers/Costume Set Already Unlocked Dispatcher")]
public class CostumeSetAlreadyUnlockedDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {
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
		// Requires the set to exist in the database before asking the profile.
		if(Set.ExistsInDatabase() && PlayerProfileManager.Instance.Current.CheckCostumeSet(Set.ID))
			Logic.SetEnabled(this, this, true);
	}

	void Start()
	{
		// Checks the profile again, so an unlock recorded between Awake and Start still enables
		// it; if already true, this dispatches nothing.
		if(PlayerProfileManager.Instance.Current.CheckCostumeSet(Set.ID))
			Logic.SetEnabled(this, this, true);
	}
}
