/// <summary>
/// Called with a fling's result, which holds its impulse and its charge amount.
/// </summary>
public delegate void FlingEventHandler(FlingResult r);
