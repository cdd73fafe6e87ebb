/// <summary>
/// Bound in the container beside SystemLanguageService; the game's one language needs no mapping,
/// so it has no members.
/// </summary>
public class CyveTroSystemLanguageMapper
{
}
