/// <summary>
/// Spring damping function.  Declares a delegate to return the desired
/// current value.
/// </summary>
public delegate T SpringDampingFunction<T>(T current, T target, ref T currentVelocity, float smoothTime, float maxSpeed,float deltaTime);
