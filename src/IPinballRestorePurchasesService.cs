/// <summary>
/// Starts restoring purchases and returns a promise for the outcome.
/// </summary>
public interface IPinballRestorePurchasesService {
	com.cyvetro.Promise.IPromise TryRestorePurchases();
}
