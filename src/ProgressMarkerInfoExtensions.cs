/// <summary>
/// Treats a marker as existing only if its ID is non-empty and GameVarDatabase contains it; the
/// length check comes first, so empty IDs never reach the database.
/// </summary>
public static class ProgressMarkerInfoExtensions
{
    public static bool ExistsInDatabase(this ProgressMarkerInfo p)
    {
        return p.ID.Length > 0 && GameVarDatabase.ContainsMarkerWithId(p.ID);
    }
}
