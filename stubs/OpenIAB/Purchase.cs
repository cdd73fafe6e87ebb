// Stand-in of the OpenIAB billing SDK (OnePF): one completed purchase.
namespace OnePF
{
	public class Purchase
	{
		public string Sku { get; private set; }

		internal Purchase(string sku)
		{
			Sku = sku;
		}
	}
}
