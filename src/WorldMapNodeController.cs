using UnityEngine;

/// <summary>
/// A node of the world map. It registers with the WorldMapNodeEventManager above it, which listens
/// to its tap events (raised by Tap and Untap, which its button calls), and is highlighted while a selection
/// handle lives.
/// </summary>
public class WorldMapNodeController : MonoBehaviour
{
	[LimitAnimParameter(LimitAnimParameterType.Bool)]
	public AnimParameterSelector IsSelected;

	public WorldMapNodeEventManager.MapDraggedEvent OnTapSelection = new WorldMapNodeEventManager.MapDraggedEvent();
	public WorldMapNodeEventManager.MapDraggedEvent OnUntapSelection = new WorldMapNodeEventManager.MapDraggedEvent();

	BooleanHandleManager SelectionManager;
	WorldMapNodeEventManager EventManager;

	/// <summary>
	/// The manager of the handles sits on its own child, made the first time a handle is asked for.
	/// </summary>
	public BooleanHandle RequestSelectionHandle()
	{
		if (SelectionManager == null)
		{
			GameObject selectionObject = new GameObject("Selection");
			selectionObject.transform.parent = transform;
			SelectionManager = selectionObject.AddComponent<BooleanHandleManager>();
		}
		return SelectionManager.CreateHandle();
	}

	/// <summary>
	/// Called by the node's button click: raises OnTapSelection with this node.
	/// </summary>
	public void Tap()
	{
		OnTapSelection.Invoke(this);
	}

	public void Untap()
	{
		OnUntapSelection.Invoke(this);
	}

	void OnEnable()
	{
		EventManager = GetComponentInParent<WorldMapNodeEventManager>();
		EventManager.RegisterNode(this);
	}

	void OnDisable()
	{
		EventManager.DeregisterNode(this);
	}

	void Update()
	{
		IsSelected.ApplyBool(SelectionManager != null && SelectionManager.IsOverriden);
	}
}
