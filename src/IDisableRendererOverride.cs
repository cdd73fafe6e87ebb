/// <summary>
/// Turns rendering on or off through SetEnabled; a GameInterfaceSource of itself.
/// </summary>
public interface IDisableRendererOverride : GameInterfaceSource<IDisableRendererOverride>
{
	void SetEnabled(bool enabled);
}
