/// <summary>
/// Restores purchases asynchronously; the promise result is a list of strings.
/// </summary>
public interface IRestorePurchasesService
{
	com.cyvetro.Promise.IPromise<System.Collections.Generic.List<string>> TryRestorePurchases();
}
