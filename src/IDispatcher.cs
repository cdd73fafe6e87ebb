/// <summary>
/// Adds and removes consumers of type C held by a dispatcher.
/// </summary>
public interface IDispatcher<C>
{
	void AddActionConsumer(C c);
	void RemoveActionConsumer(C c);
}
