/// <summary>
/// Upsight market service.
/// </summary>
public interface IUpsightMarketService {
	/// <summary>
	/// Resolves with the placement payload once it has loaded.
	/// </summary>
	com.cyvetro.Promise.IPromise<UpsightMarketPlacementPayload> LoadPlacement(string placement);
}
