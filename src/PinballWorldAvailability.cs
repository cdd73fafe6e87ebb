/// <summary>
/// Four world states, with Invisible as the zero default value.
/// </summary>
public enum PinballWorldAvailability {
	Invisible,
	Unavailable,
	AvailableForPurchase,
	Unlocked
}
