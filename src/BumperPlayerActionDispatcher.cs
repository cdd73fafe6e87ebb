/*
 * Turns bumper hits into player actions: while enabled it subscribes to the bumper's hit event,
 * and each hit is dispatched with the hitting player, this component and the bumper. Subscription
 * follows OnEnable and OnDisable, so hits while disabled are not forwarded.
 */
using UnityEngine;

[AddComponentMenu("Action Dispatchers/PlayerAction Bumper Dispatcher")]
public class BumperPlayerActionDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IPlayerActionDispatcher
{
	[SerializeField] PhysicsBumper Bumper;
	PlayerActionDispatcherLogic Logic = new PlayerActionDispatcherLogic();

	void OnEnable()
	{
		// A missing bumper is tolerated; the component then never dispatches.
		if(Bumper != null) Bumper.OnPlayerHitBumper += HandleOnPlayerHitBumper;
	}
	void OnDisable()
	{
		if(Bumper != null) Bumper.OnPlayerHitBumper -= HandleOnPlayerHitBumper;
	}

	void HandleOnPlayerHitBumper(PhysicsBumper sender, BumperResult result)
	{
		Logic.Dispatch(result.Player, this, Bumper);
	}

	void OnDestroy()
	{
		// Clears consumer references when destroyed.
		Logic.Clean();
	}

	public void AddPlayerActionConsumer(PlayerActionConsumer c)
	{
		Logic.AddPlayerActionConsumer(c);
	}
	public void RemovePlayerActionConsumer(PlayerActionConsumer c)
	{
		Logic.RemovePlayerActionConsumer(c);
	}
	public void AddActionConsumer(ActionConsumer c)
	{
		Logic.AddActionConsumer(c);
	}
	public void RemoveActionConsumer(ActionConsumer c)
	{
		Logic.RemoveActionConsumer(c);
	}

	public ActionDispatcherState CurrentState {
		get { return Logic.CurrentState; }
	}
}
