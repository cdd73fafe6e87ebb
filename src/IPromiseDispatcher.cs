/// <summary>
/// Promise dispatcher.  Dispatch once then be resolved, allowing any consumers to take the action immediately afterward.
/// </summary>
public interface IPromiseDispatcher : IDispatcher<ActionConsumer>,IActionDispatcher
{
	/// <summary>
	/// Once this is true, consumers added later are meant to act right away, per the summary.
	/// </summary>
	bool IsResolved {get;}
}
