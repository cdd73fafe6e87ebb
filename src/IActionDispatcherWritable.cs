/// <summary>
/// An action dispatcher that can also be written to with ActionDispatcherEvent values.
/// </summary>
public interface IActionDispatcherWritable : IActionDispatcher, IDispatcherWritable<ActionDispatcherEvent>
{
}
