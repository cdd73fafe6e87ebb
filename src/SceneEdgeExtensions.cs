/// <summary>
/// Direction queries on scene graph edges. A bidirectional edge counts both of its endpoints as
/// origin and as destination, while ReferencesNode ignores direction entirely.
/// </summary>
public static class SceneEdgeExtensions {

	public static bool IsOrigin (this SceneEdge edge, SceneNode node) {
		if (edge.From == node || (edge.Bidirectional && edge.To == node)) {
			return true;
		}
		return false;
	}

	public static bool IsDestination (this SceneEdge edge, SceneNode node) {
		if (edge.To == node || (edge.Bidirectional && edge.From == node)) {
			return true;
		}
		return false;
	}

	public static bool ReferencesNode (this SceneEdge edge, SceneNode node) {
		if (edge.From == node || edge.To == node) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the other endpoint, or null when the node is on neither end. For a self-loop, From
	/// matches first and To, the same node, is returned.
	/// </summary>
	public static SceneNode OppositeNode (this SceneEdge edge, SceneNode node) {
		if (edge.ReferencesNode(node)) {
			if (edge.From == node) {
				return edge.To;
			} else {
				return edge.From;
			}
		} else {
			return null;
		}
	}
	
}
