/// <summary>
/// Lists four parameter kinds, matching Unity's Animator parameter types.
/// </summary>
public enum LimitAnimParameterType
{
	Float,
	Int,
	Bool,
	Trigger
}
