/// <summary>
/// Adds a read-only FlingHandlerConfig to the fling handler contract.
/// </summary>
public interface IParameterizedFlingHandler : IFlingHandler
{
	FlingHandlerConfig HandlerConfig {get;}
}
