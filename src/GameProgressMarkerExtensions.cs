/*
 * True only for a non-null marker whose non-empty ID the database contains.
 */
using UnityEngine;

public static class GameProgressMarkerExtensions
{
	public static bool ExistsInDatabase(this GameProgressMarker p)
	{
		return p != null && p.ID.Length > 0 && GameVarDatabase.ContainsMarkerWithId(p.ID);
	}
}
