/// <summary>
/// The loading screen's fade handle (LoadingManager.CreateFadeHandle): a fade handle under the name
/// InteremSetting holds it by.
/// </summary>
public class LoadingHandle : BooleanHandle
{
}
