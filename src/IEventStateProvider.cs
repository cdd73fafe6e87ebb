/// <summary>
/// Exposes the current state, of type S, as a read-only property.
/// </summary>
public interface IEventStateProvider<S>
{
	S CurrentState { get;}
}
