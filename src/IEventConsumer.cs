/// <summary>
/// Receives each reported action as an event of type E.
/// </summary>
public interface IEventConsumer<E>
{
	void ReportAction(E evt);
}
