/// <summary>
/// An action dispatcher that holds an on/off state and tells boolean consumers when it changes.
/// </summary>
public interface IBooleanDispatcher : IActionDispatcher
{
	bool IsEnabled { get; }
	void AddBooleanConsumer(BooleanConsumer c);
	void RemoveBooleanConsumer(BooleanConsumer c);
}
