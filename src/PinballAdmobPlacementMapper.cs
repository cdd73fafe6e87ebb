/// <summary>
/// Pinball critters' AdMob placements and test devices.
/// </summary>
public class PinballAdmobPlacementMapper : IAdmobPlacementMapper, IAdmobTestDeviceSource
{
}
