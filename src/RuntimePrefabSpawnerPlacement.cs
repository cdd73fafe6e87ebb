public enum RuntimePrefabSpawnerPlacement {
	/// <summary>
	/// Chooses where in the hierarchy a spawned prefab is placed.
	/// </summary>
	AtTopLevel,
	WithinRootSceneNode,
	AsChild,
	AsSibling
}
