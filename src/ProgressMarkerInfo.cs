/*
 * Immutable record of a progress marker: its ID, its world zone, and whether it counts towards
 * progress.
 */
using System;


[Serializable]
public struct ProgressMarkerInfo
{
    public readonly string ID;
    public readonly string WorldZone;
    public readonly bool CountsTowardsProgress;
    public ProgressMarkerInfo(string id, string worldZone, bool countsTowardsProgress)
    {
        ID = id;
        WorldZone = worldZone;
        CountsTowardsProgress = countsTowardsProgress;
    }
}
