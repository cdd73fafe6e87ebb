/// <summary>
/// Moves Current toward Target like a critically damped spring, taking about SmoothTime to arrive
/// and never faster than MaxSpeed; the velocity is kept from one Update to the next.
/// </summary>
public abstract class SmoothDamper<T>
{
	public float SmoothTime { get; set; }
	public float MaxSpeed { get; set; }
	public T Current { get; set; }
	public T Target { get; set; }

	private T Velocity;
	private SpringDampingFunction<T> Function;

	protected SmoothDamper(SpringDampingFunction<T> function)
	{
		Function = function;
	}

	public T Update(float dt)
	{
		Current = Function(Current, Target, ref Velocity, SmoothTime, MaxSpeed, dt);
		return Current;
	}
}
