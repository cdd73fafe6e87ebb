/// <summary>
/// The Google Play store key, from the shipped key settings (ApiKeys).
/// </summary>
public class PinballGooglePlayStoreApiKeySource : IGooglePlayApiKeySource
{
	public string GoogleApiKey { get { return ApiKeys.Get("GoogleApiKey"); } }
}
