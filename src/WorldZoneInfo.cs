/*
 * Immutable record of a world zone's ID, availability and streaming priority; the constructor's
 * streamingAuthority argument is stored as StreamingPriority.
 */
using System;


[Serializable]
public class WorldZoneInfo
{
    public readonly string ID;
    public readonly WorldZoneAvailability Availability;
    public readonly int StreamingPriority;
    public WorldZoneInfo(string id, WorldZoneAvailability availability, int streamingAuthority)
    {
        ID = id;
        Availability = availability;
        StreamingPriority = streamingAuthority;
    }
}
