/// <summary>
/// Supplies an IAngle as a GameInterfaceSource, ranked by a float Priority.
/// </summary>
public interface IChargeAngleNegotiator : GameInterfaceSource<IAngle>
{
	float Priority { get; }
}
