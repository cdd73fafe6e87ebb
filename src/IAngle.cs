/// <summary>
/// An angle in degrees.
/// </summary>
public interface IAngle
{
	float Angle { get; }
}
