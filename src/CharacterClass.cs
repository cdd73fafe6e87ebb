/*
 * Asset whose ID is its asset name, fixed at the first read in play mode.
 */
using UnityEngine;

public class CharacterClass : ScriptableObject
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
