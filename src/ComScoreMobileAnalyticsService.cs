/// <summary>
/// The comScore analytics service. The comScore SDK is not part of this build, so it reports nothing.
/// </summary>
public class ComScoreMobileAnalyticsService : Singleton<ComScoreMobileAnalyticsService>
{
}
