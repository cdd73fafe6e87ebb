/// <summary>
/// Player action dispatcher.
/// </summary>
public interface IPlayerActionDispatcher : IDispatcher<ActionConsumer>,IActionDispatcher
{
	/// <summary>
	/// Player-specific consumers are tracked apart from plain ActionConsumers.
	/// </summary>
	void AddPlayerActionConsumer(PlayerActionConsumer c);
	void RemovePlayerActionConsumer(PlayerActionConsumer c);
}
