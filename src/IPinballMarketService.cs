/// <summary>
/// Pinball market service.
/// </summary>
public interface IPinballMarketService
{
	/// <summary>
	/// The returned promise resolves or fails when the placement finishes loading.
	/// </summary>
	com.cyvetro.Promise.IPromise LoadPlacement(string placement);
}
