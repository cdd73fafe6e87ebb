using System;
using UnityEngine;

/// <summary>
/// A scene by its asset path in the project. RuntimePath is the scene's name, which the engine loads
/// it by and Application.loadedLevelName gives: "Assets/Dev/LoadingScene.unity" gives "LoadingScene".
/// </summary>
[Serializable]
public class SceneInfo : ISceneInfo
{
	[SerializeField]
	private string Path;

	public SceneInfo(string assetPath)
	{
		Path = assetPath;
	}

	public string AssetPath
	{
		get { return Path; }
	}

	public string RuntimePath
	{
		get { return System.IO.Path.GetFileNameWithoutExtension(Path); }
	}
}
