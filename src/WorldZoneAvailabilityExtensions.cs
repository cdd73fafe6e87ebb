/// <summary>
/// True for either purchase-related availability value, including the one that also applies when
/// purchases are disabled.
/// </summary>
public static class WorldZoneAvailabilityExtensions {
	
	public static bool IsAvailableByPurchase (this WorldZoneAvailability wz) {
		return wz == WorldZoneAvailability.AvailableByPurchaseOrWhenPurchasesDisabled || wz == WorldZoneAvailability.AvailableOnlyByPurchase;
	}
}
