/*
 * Immutable description of a costume pack: its ID, purchase mode, an optional parent world ID
 * (null when omitted), and a required space scale that defaults to 1.
 */
using System;
using UnityEngine;


[Serializable]
public class CostumePackInfo
{
    public readonly string ID;
    public readonly CostumePackPurchaseMode PurchaseMode;
    public readonly string ParentWorldID;
    public readonly float RequiredSpaceScale;
    public CostumePackInfo(string id, CostumePackPurchaseMode purchaseMode, string parentWorldID = null, float requiredSpaceScale = 1f)
    {
        ID = id;
        PurchaseMode = purchaseMode;
        ParentWorldID = parentWorldID;
        RequiredSpaceScale = requiredSpaceScale;
    }
}
