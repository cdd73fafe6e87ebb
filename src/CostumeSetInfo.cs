/*
 * Immutable description of a costume set: its ID, whether it starts unlocked, the pack it belongs
 * to (null when omitted), and a required space scale that defaults to 1.
 */
using System;
using UnityEngine;


[Serializable]
public class CostumeSetInfo
{
    public readonly string ID;
    public readonly CostumePackInfo PackInfo;
    public readonly bool UnlockedByDefault;
    public readonly float RequiredSpaceScale;
    public CostumeSetInfo(string id, bool unlockedByDefault, CostumePackInfo packInfo = null, float requiredSpaceScale = 1f)
    {
        ID = id;
        PackInfo = packInfo;
        UnlockedByDefault = unlockedByDefault;
        RequiredSpaceScale = requiredSpaceScale;
    }
}
