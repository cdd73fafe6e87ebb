/// <summary>
/// Exposes one read-only string value through the String property.
/// </summary>
public interface ILocalizedStringSource
{
	string String {get;}
}
