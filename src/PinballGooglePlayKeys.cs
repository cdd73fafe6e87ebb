/// <summary>
/// The Google Play build's Upsight and Kontagent keys, from the shipped key settings (ApiKeys).
/// </summary>
public class PinballGooglePlayKeys : IUpsightAndroidApiKeySource, IKontagentApiKeySource
{
	public string AndroidAppToken { get { return ApiKeys.Get("AndroidAppToken"); } }
	public string AndroidAppSecret { get { return ApiKeys.Get("AndroidAppSecret"); } }
	public string GCMProjectNumber { get { return ApiKeys.Get("GCMProjectNumber"); } }
	public string KontagentApiKey { get { return ApiKeys.Get("KontagentApiKey"); } }
}
