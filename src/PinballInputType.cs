/// <summary>
/// Distinguishes touch input from mouse input; touch is the zero default value.
/// </summary>
public enum PinballInputType
{
	touch,
	mouse
}
