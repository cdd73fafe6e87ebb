// Stand-in of the Curvy spline asset, written from this game's calls: a refresh target that follows splines' OnRefresh.
using System.Collections.Generic;

public interface CurvySplineListener : CurvyRefreshTarget
{
    IEnumerable<CurvySplineBase> ListeningToSplines { get; }
    bool DoStayAwakeOnStart { get; }
    bool DoRefreshOnChange { get; }
}
