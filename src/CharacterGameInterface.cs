using UnityEngine;

/// <summary>
/// Tells which character class a spawned player body was made as.
/// </summary>
public class CharacterGameInterface : MonoBehaviour, ICharacterClass
{
	public CharacterClassInfo Class { get; set; }

	public ICharacterClass GameInterface
	{
		get { return this; }
	}
}
