using com.cyvetro.Promise;

public interface IAdMobService
{
	/// <summary>
	/// Shows an ad for the placement. The promise rejects with UserClosedAdException when the user
	/// closes the ad, and with another exception when no ad could be shown.
	/// </summary>
	IPromise LoadAd(string placement);
}
