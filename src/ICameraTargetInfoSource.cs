/// <summary>
/// Exposes one read-only CameraTargetInfo value to users of this interface.
/// </summary>
public interface ICameraTargetInfoSource
{
	CameraTargetInfo TargetInfo { get; }
}
