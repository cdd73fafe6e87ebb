/// <summary>
/// Exposes the target screen resolution as a UnityEngine.Resolution value.
/// </summary>
public interface IScreenResolutionService
{
	UnityEngine.Resolution TargetScreenResolution { get; }
}
