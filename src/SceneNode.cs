using UnityEngine;
using System.Collections.Generic;

public class SceneNode : ScriptableObject {
	
	[SerializeField] private SceneInfo Scene;
	
	/// <summary>
	/// Scene nodes that should be loaded alongside this one.
	/// </summary>
	[SerializeField] private List<SceneNode> AlsoMakePresent = new List<SceneNode>();
	
	public float LoadingPriority;
	
	[SerializeField] public WorldZone World;
	
	/** The info about what scene to load for this node. */
	public ISceneInfo SceneToLoad {
		get {
			return Scene;
		}
	}
	
	public IEnumerable<SceneNode> ExtraNodesToMakePresent {
		get {
			return AlsoMakePresent;
		}
	}

}
