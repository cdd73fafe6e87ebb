/// <summary>
/// Supplies the iOS app token and app secret as strings.
/// </summary>
public interface IUpsightAppStoreApiKeySource
{
	string iOSAppToken { get; }
	string iOSAppSecret { get; }
}
