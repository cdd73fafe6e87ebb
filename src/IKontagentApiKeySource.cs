/// <summary>
/// Supplies the API key named by this interface as a read-only string.
/// </summary>
public interface IKontagentApiKeySource
{
	string KontagentApiKey { get; }
}
