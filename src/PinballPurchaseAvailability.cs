/// <summary>
/// Three purchase states, with Unavailable as the zero default value.
/// </summary>
public enum PinballPurchaseAvailability {
	Unavailable,
	AvailableForPurchase,
	Unlocked
}
