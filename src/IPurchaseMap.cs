/// <summary>
/// Lists the SKUs available for purchase as a string sequence.
/// </summary>
public interface IPurchaseMap
{
	System.Collections.Generic.IEnumerable<string> AllAvailablePurchaseSkus {get;}
}
