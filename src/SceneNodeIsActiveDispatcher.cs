/*
 * Continuous state dispatcher whose condition is that this transform is in the current scene node.
 */
using UnityEngine;

public class SceneNodeIsActiveDispatcher : ContinuousStateDispatcherBase {

    protected override bool CheckUnlocked() {
        return transform.IsInCurrentSceneNode();
    }
}
