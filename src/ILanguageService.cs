/// <summary>
/// Exposes the Language value as a read-only string to its callers.
/// </summary>
public interface ILanguageService
{
	string Language { get; }
}
