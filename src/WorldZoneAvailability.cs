public enum WorldZoneAvailability
{
	/// <summary>
	/// Invisible is 0 and therefore the default for an unset zone.
	/// </summary>
	Invisible,					// We don't want people to see it until it's ready.  For deprecation also
	ComingSoon,					// Right now nobody has access to it.
	AlwaysAvailable,			// Free.  Blanket
	AvailableOnlyByPurchase,	// Only to purchasers
	/// <summary>
	/// Lets some content through while purchasing is switched off.
	/// </summary>
	AvailableByPurchaseOrWhenPurchasesDisabled // Exposes some things until monetization is working proper
}
