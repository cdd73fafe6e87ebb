/// <summary>
/// Maps the game's ad placements for AdMob.
/// </summary>
public interface IAdmobPlacementMapper
{
}
