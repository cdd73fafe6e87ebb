/*
 * Holds a FadeManager fade handle while the component is enabled and allows a player respawn only
 * once FadeManager reports faded and the spawner returns a player. Create builds a new GameObject
 * carrying the component, with its target node and edge set.
 */
using UnityEngine;

public class PendingFadeRespawn : MonoBehaviour {
    #region Pending Respawn Interface
    
    void OnEnable() {

        // Create reaches this as soon as AddComponent runs on the new, active GameObject.
        FadeHandle = Singleton<FadeManager>.Instance.CreateFadeHandle();
    }
    
    void OnDisable() {
        if (FadeHandle != null) {
            FadeHandle.DestroyHandle();
            // Nulled so a repeated disable does not destroy the handle twice.
            FadeHandle = null;
        }

    }

    public bool CanTeleport {
        get { return Singleton<FadeManager>.Instance.IsFaded; }
    }
    
    public bool TryRespawn(IPlayerSpawner spawner) {
        if(CanTeleport) {
            var player = spawner.SpawnPlayer(Singleton<GameController>.Instance.PlayerStateManager);
            if(player != null) {
                return true;
            }
        }

        return false;
    }
    
    #endregion

    #region Inspector

    public SceneNode ToNode;
    public SceneEdge Edge;

    #endregion

    #region Static Creator

    public static PendingFadeRespawn Create(SceneNode to, SceneEdge edge) {
        var go = new GameObject("Pending Fade Respawn");
        var comp = go.AddComponent<PendingFadeRespawn>();

        comp.ToNode = to;
        comp.Edge = edge;

        return comp;
    }

    #endregion

    #region State

    private BooleanHandle FadeHandle;

    #endregion
}
