/// <summary>
/// Supplies the Android app token, app secret and GCM project number strings.
/// </summary>
public interface IUpsightAndroidApiKeySource
{
	string AndroidAppToken { get; }
	string AndroidAppSecret { get; }
	string GCMProjectNumber { get; }

}
