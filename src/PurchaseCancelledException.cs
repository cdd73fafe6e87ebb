using System;

/// <summary>
/// A purchase the player backed out of, told apart from a store failure.
/// </summary>
public class PurchaseCancelledException : Exception
{
	public PurchaseCancelledException() : base("Purchase cancelled")
	{
	}
}
