/*
 * Tells whether a costume set is listed in GameVarDatabase.
 */
using UnityEngine;

public static class CostumeSetExtensions
{
	public static bool ExistsInDatabase(this CostumeSet s)
	{
		// A null set or empty ID returns false before any lookup.
		return s != null && s.ID.Length > 0 && GameVarDatabase.ContainsCostumeSetWithId(s.ID);
	}
}
