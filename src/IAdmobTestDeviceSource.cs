/// <summary>
/// Names the devices that AdMob serves test ads to.
/// </summary>
public interface IAdmobTestDeviceSource
{
}
