/*
 * At Start, loads the fade prefab from Resources if the edge fades to black, and the plain
 * teleport prefab otherwise. It spawns the prefab at this position and parents it here. It then
 * gives the edge to the child's teleporter component, whose setter attempts linking. A null edge
 * selects the plain prefab.
 */
using UnityEngine;

[AddComponentMenu("Pinball/Teleporter Scene Node Generator")]
public class TeleporterSceneNodeGenerator : MonoBehaviour
{
  public SceneEdge Edge;

	void Start()
	{
    if (Edge != null && Edge.FadeToBlack)
    {
      var prefab = Resources.Load<GameObject>("Prefabs/FadeTeleport");
      // The prefab's own rotation is applied within this object's rotation.
      var instance = GameObject.Instantiate(prefab, transform.position, transform.rotation * prefab.transform.rotation) as GameObject;
      instance.transform.parent = transform;
      var fader = instance.GetComponentInChildren<TeleporterSceneNodeFader>();
      fader.TeleportEdge = Edge;
    }
    else
    {
      var prefab = Resources.Load<GameObject>("Prefabs/Teleport");
      var instance = GameObject.Instantiate(prefab, transform.position, transform.rotation * prefab.transform.rotation) as GameObject;
      instance.transform.parent = transform;
      var assigner = instance.GetComponentInChildren<TeleporterSceneNodeAssigner>();
      assigner.TeleportEdge = Edge;
    }
	}

  void OnDrawGizmos()
  {
    // The gizmo is drawn in local space, so the line marks this object's negative X direction.
    Gizmos.matrix = transform.localToWorldMatrix;
    Gizmos.DrawSphere(Vector3.zero, 1.67f);
    Gizmos.DrawLine(Vector3.zero, new Vector3(-3.34f, 0, 0));
  }
}
