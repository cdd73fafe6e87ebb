/// <summary>
/// All: the gate clears when every source is enabled. Any: when at least one is.
/// </summary>
public enum ActionGateBooleanMode
{
	All,
	Any
}
