/*
 * Carries a pinball across a fade-to-black edge. When TeleportOut is active, it creates a
 * PendingFadeRespawn aimed at the node on the other side of the edge. Once that respawn can
 * teleport, it activates the node and triggers loading. On the arrival side, TryLink finds a
 * pending respawn for this edge that targets this node and hands it this cannon. With OneToMany,
 * it accepts any pending respawn for this node and adopts that edge.
 */
using UnityEngine;

public class TeleporterSceneNodeFader : MonoBehaviour
{
  [SerializeField]
  private Cannon Cannon;
  [SerializeField]
  private CannonClientGenerator TeleportOut;
  [SerializeField]
  private SceneEdge Edge;
  public bool OneToMany;
  public bool HasValidEdge {
    get {
      return Edge != null;
    }
  }
  public SceneEdge TeleportEdge {
    get {
      return Edge;
    }
    set {
      if (Edge != value)
      {
        Edge = value;
        TryLink();
      }
    }
  }

  void Start()
  {
    TryLink();
  }

  PendingFadeRespawn PendingRespawn = null;

  void Update()
  {
    // Activation and triggering repeat on every frame while the respawn can teleport; ActivateNode
    // ignores the repeats.
    if(CanLink && TeleportOut.IsActive.IsEnabled)
    {
      if (PendingRespawn == null)
      {
        var curRoot = Singleton<GameController>.Instance.SceneGraphManager.GetRoot(transform);
        var nextRoot = Edge.OppositeNode(curRoot);
        PendingRespawn = PendingFadeRespawn.Create(nextRoot, Edge);
      } 
      else if (PendingRespawn.CanTeleport)
      {
        Singleton<GameController>.Instance.SceneGraphManager.ActivateNode(PendingRespawn.ToNode);
        Singleton<GameController>.Instance.SceneGraphManager.TriggerLoad();
      }
    }
  }

  private bool CanLink
  {
    get
    {
      return Cannon != null && TeleportOut != null && Edge != null && Singleton<GameController>.Instance.SceneGraphManager.GetRoot(transform) != null;
    }
  }

  private void TryLink()
  {
    // OneToMany allows the search without an edge, because the edge is taken from the matching
    // pending respawn.
    if (CanLink || OneToMany)
    {
      var root = Singleton<GameController>.Instance.SceneGraphManager.GetRoot(transform);
      var pendings = FindObjectsOfType<PendingFadeRespawn>();
      foreach (var pending in pendings)
      {
        if (pending.Edge == Edge && pending.ToNode == root)
        {
          if (pending.TryRespawn(Cannon))
          {
            PendingRespawn = pending;
            // The pending object is destroyed once its respawn is accepted, so no other fader can
            // claim it.
            DestroyImmediate(pending.gameObject);
            return;
          }
        }
        if (OneToMany && pending.ToNode == root)
        {
          if (pending.TryRespawn(Cannon))
          {
            Edge = pending.Edge;
            PendingRespawn = pending;
            DestroyImmediate(pending.gameObject);
            return;
          }
        }
      }
    }
    return;
  }
}
