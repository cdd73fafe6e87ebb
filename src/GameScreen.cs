/*
 * Asset exposing its serialized scene only through the read-only ISceneInfo property.
 */
using UnityEngine;

public class GameScreen : ScriptableObject
{
	[SerializeField]
	private SceneInfo Scene;

	public ISceneInfo SceneInfo
	{
		get
        {
            return Scene;
        }
	}
}
