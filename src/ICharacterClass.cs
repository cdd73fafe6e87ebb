/// <summary>
/// Exposes a read-only CharacterClassInfo, and is a GameInterfaceSource of itself.
/// </summary>
public interface ICharacterClass : GameInterfaceSource<ICharacterClass>
{
	CharacterClassInfo Class {get;}
}
