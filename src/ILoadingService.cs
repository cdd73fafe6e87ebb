/// <summary>
/// Loading service.
/// </summary>
public interface ILoadingService
{
	/// <summary>
	/// Each call returns a new lens, which the caller finishes when loading ends.
	/// </summary>
	ILens CreateHandles();
}
