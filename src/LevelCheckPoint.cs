/*
 * Asset giving a level node a checkpoint number and a default flag; its ID is the asset name,
 * cached in play mode.
 */
using UnityEngine;

public class LevelCheckPoint : ScriptableObject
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
	
	public SceneNode Level;

	public int CheckpointNumber = 1;
    public bool defaultCheckpoint = false;
}
