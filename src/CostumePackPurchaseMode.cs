public enum CostumePackPurchaseMode
{
	/// <summary>
	/// The pack itself counts as unlocked and each of its sets is unlocked on its own.
	/// </summary>
	SetsIndividuallyUnlockable,
	/// <summary>
	/// Bought, or free while the build offers no purchases.
	/// </summary>
	AvailableByPurchaseOrWhenPurchasesDisabled,
	MustPurchase
}
