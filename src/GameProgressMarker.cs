/*
 * Asset holding a world zone and a progress flag; its ID is the asset name, cached in play mode.
 */
using UnityEngine;


public class GameProgressMarker : ScriptableObject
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
	
	public WorldZone World;
	public bool CountsAsProgress = true;
}
