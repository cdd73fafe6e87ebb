/// <summary>
/// Three persistence modes; an unset field holds SimultaneouslyPositive, the zero value.
/// </summary>
public enum ActionGatePersistenceMode
{
	SimultaneouslyPositive,
	AsyncPositive,
	AsyncPositiveWithinCombo
}
