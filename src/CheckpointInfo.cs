/*
 * Immutable checkpoint record pairing an ID with the Default flag set in the constructor.
 */
using System;


[Serializable]
public struct CheckpointInfo
{
    public readonly string ID;
    public readonly bool Default;

    public CheckpointInfo(string id, bool defaultCP)
    {
        ID = id;
        Default = defaultCP;
    }
}
