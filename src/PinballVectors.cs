/// <summary>
/// Maps three characters to the fixed values five, six and seven.
/// </summary>
public enum PinballVectors {
	FirstCharacter = 5,
	SecondCharacter = 6,
	ThirdCharacter = 7,
}
