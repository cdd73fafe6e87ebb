/// <summary>
/// A player action dispatcher that can also be written to with PlayerActionDispatcherEvent values.
/// </summary>
public interface IPlayerActionDispatcherWritable : IPlayerActionDispatcher, IDispatcherWritable<PlayerActionDispatcherEvent>
{
}
