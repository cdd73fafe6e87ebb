/*
 * On Awake, registers its transform with the SceneGraphManager as the root of the
 * Inspector-assigned SceneNode; IsPresent asks the manager whether that node is present.
 */
using UnityEngine;

public class SceneGraphHierarchy : MonoBehaviour {

    [SerializeField]
    private SceneNode Node;
    public bool AutomaticCleanup = true;

    public SceneNode SceneNode {
        get { return Node; }
    }

    private bool IsPresent {
        get { return Singleton<GameController>.Instance.SceneGraphManager.IsPresent(this.SceneNode); }
    }

    public void Awake() {
        Singleton<GameController>.Instance.SceneGraphManager.RegisterSceneRoot(this.transform, this.SceneNode);
    }
}
