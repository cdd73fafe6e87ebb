/*
 * Asset carrying only an ID, which is its asset name, cached on first read in play mode.
 */
using UnityEngine;

public class MarketPlacement : ScriptableObject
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
}
