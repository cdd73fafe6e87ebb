/// <summary>
/// Read side of an action dispatcher: consumers subscribe, and CurrentState tells its present state.
/// </summary>
public interface IActionDispatcher : IDispatcher<ActionConsumer>
{
	ActionDispatcherState CurrentState { get; }
}
