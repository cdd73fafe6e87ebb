/*
 * Each frame, sets NodePresent to whether the scene graph manager reports this transform's root
 * scene node as present. It is false when the transform has no root node.
 */
using UnityEngine;

/// <summary>
/// Dispatches when a game object's parent node is active.
/// </summary>
[AddComponentMenu("Action Components/Scene Is Present")]
public class SceneIsPresent : MonoBehaviour 
{
	[SerializeField]
	BooleanDispatcher NodePresentOverride;
	public IBooleanDispatcher NodePresent { get { return NodePresentOverride; } }
	
	void Awake()
	{
		// Created here when unassigned, so NodePresent is not null after Awake.
		if (NodePresentOverride == null)
		{
			NodePresentOverride = gameObject.AddComponent<BooleanDispatcher>();
		}
	}
	
	void Update () 
	{
		SceneNode root = Singleton<GameController>.Instance.SceneGraphManager.GetRoot(transform);
		
		NodePresentOverride.SetEnabled(this, root == null ? false : Singleton<GameController>.Instance.SceneGraphManager.IsPresent(root));
	}
}
