/// <summary>
/// Three reset modes; an unset field holds NeverReset, the zero value.
/// </summary>
public enum ActionGateResetMode
{
	NeverReset,
	ResetWithCombo,
	ResetConstantly
}
