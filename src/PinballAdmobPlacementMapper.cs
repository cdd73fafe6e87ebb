/// <summary>
/// The game's AdMob placements and test devices.
/// </summary>
public class PinballAdmobPlacementMapper : IAdmobPlacementMapper, IAdmobTestDeviceSource
{
}
