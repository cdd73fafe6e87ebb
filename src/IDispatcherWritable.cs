/// <summary>
/// Pushes one event of type E into a dispatcher through Dispatch.
/// </summary>
public interface IDispatcherWritable<E>
{
	void Dispatch(E e);
}
