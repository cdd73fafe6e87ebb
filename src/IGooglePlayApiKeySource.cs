/// <summary>
/// Supplies the Google Play API key as a read-only string.
/// </summary>
public interface IGooglePlayApiKeySource
{
	string GoogleApiKey { get; }
}
