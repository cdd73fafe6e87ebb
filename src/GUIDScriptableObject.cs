/*
 * Asset that gives itself a random GUID string the first time its ID is read or UpdateInfo runs,
 * and keeps it in a hidden serialized field. A static set of the GUIDs made in this process forces
 * a redraw on a repeat. UpdateInfo returns true only when it had to create the ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIDScriptableObject : Regenerator<UniqueID>
{
    [HideInInspector][SerializeField] private string id;

    public string ID
    {
        get
        {
            CalculateId();
            return id;
        }
    }

    private static HashSet<string> Uniques;
    
    public override bool UpdateInfo(UniqueID newInfo)
    {
        if (string.IsNullOrEmpty(id))
        {
            CalculateId();
            return true;
        }

        return false;
    }

    private void CalculateId()
    {
        if (string.IsNullOrEmpty(id))
        {
            if (Uniques == null)
            {
                Uniques = new HashSet<string>();
            }

            string guid = System.Guid.NewGuid().ToString();
            while (Uniques.Contains(guid))
            {
                guid = System.Guid.NewGuid().ToString();
            }
            Uniques.Add(guid);                        
            id = guid;
        }
    }
}
