using UnityEngine;

/// <summary>
/// Uses Unity's SelectionBase attribute so that clicking a child in the scene view selects this
/// object.
/// </summary>
[AddComponentMenu("Animation/Selection Base")]
[SelectionBase]
public class SelectionBase : MonoBehaviour {
}
