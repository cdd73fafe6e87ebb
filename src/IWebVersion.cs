/// <summary>
/// Exposes the web bundle version as a read-only string.
/// </summary>
public interface IWebVersion
{
	string WebBundleVersion { get;}
}
