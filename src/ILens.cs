/// <summary>
/// Lens for loading.
/// </summary>
public interface ILens
{
	/// <summary>
	/// Signals the end of loading for this lens; call it once loading is done.
	/// </summary>
	void Finish();
}
