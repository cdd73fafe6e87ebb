/// <summary>
/// Binding contract under which the player profile is injected; no member is asked of it yet.
/// </summary>
public interface IAdmobConfigurator
{
}
