/// <summary>
/// Builds a profile's root identifier by appending a slash to its ID.
/// </summary>
public static class ES2Directories
{
	public static string RootIdentifier (PlayerProfile profile)
	{
		return profile.ID + "/";
	}
}
