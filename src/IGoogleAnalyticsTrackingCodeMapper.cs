/// <summary>
/// Supplies the product name, bundle version and another tracking code string for Google Analytics.
/// </summary>
public interface IGoogleAnalyticsTrackingCodeMapper
{
	string ProductName { get; }
	string BundleVersion { get; }
	string OtherTrackingCode { get; }
}
