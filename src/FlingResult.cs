/// <summary>
/// A fling: its impulse, and how long or how far it was charged.
/// </summary>
public class FlingResult
{
	public float Impulse;
	public float ChargeAmount;
}
