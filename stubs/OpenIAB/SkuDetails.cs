// Stand-in of the OpenIAB billing SDK (OnePF): the store's details of one SKU.
namespace OnePF
{
	public class SkuDetails
	{
		public string Price { get; private set; }

		internal SkuDetails(string price)
		{
			Price = price;
		}
	}
}
