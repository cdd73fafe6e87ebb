// Stand-in of the Curvy spline asset, written from this game's calls: something that rebuilds from its splines.
public interface CurvyRefreshTarget
{
    bool Refresh(bool forceRefresh);
}
