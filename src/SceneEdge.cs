/*
 * Asset linking two scene nodes, two-way by default, with an optional fade-to-black flag.
 */
using UnityEngine;

public class SceneEdge : ScriptableObject
{
	public SceneNode From;
	public SceneNode To;
	public bool Bidirectional = true;
    public bool FadeToBlack;
}
