using UnityEngine;

/// <summary>
/// Names the analytics screen of the scene at RuntimePath; the ID is the asset name, cached in
/// play.
/// </summary>
public class AnalyticsScreenInfo : ScriptableObject
{
	private string id;
	public string ID
	{
		get
		{
			if (!Application.isPlaying) 
				return name;
			if (id == null || id.Length == 0)
				id = name;
			return id;
		}
	}

	public string RuntimePath;
}
