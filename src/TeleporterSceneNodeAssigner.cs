/*
 * Pairs teleporters that share a SceneEdge by routing the contacts from one side's cannon client
 * generator into the other side's cannon. Linking is tried on Start and whenever TeleportEdge
 * changes. It searches every instance and stops at the first pair that links. Both sides must be
 * under a registered scene root, so a teleporter in a scene that is not yet loaded links later
 * from the other side.
 */
using UnityEngine;

public class TeleporterSceneNodeAssigner : MonoBehaviour
{
  [SerializeField]
  private Cannon Cannon;
  [SerializeField]
  private CannonClientGenerator CannonClientGenerator;
  [SerializeField]
  private SceneEdge Edge;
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

  private bool CanLink
  {
    get
    {
      return Cannon != null && CannonClientGenerator != null && Edge != null && Singleton<GameController>.Instance.SceneGraphManager.GetRoot(transform) != null;
    }
  }

  private void TryLink()
  {
    if (CanLink)
    {
      var teleporters = FindObjectsOfType<TeleporterSceneNodeAssigner>();
      foreach (var other in teleporters)
      {
        if (other != this && other.Edge == Edge)
        {
          if (TryLink(this, other))
          {
            return;
          }
        }
      }
    }
    return;
  }

  public static bool TryLink(TeleporterSceneNodeAssigner first, TeleporterSceneNodeAssigner other)
  {
    var manager = Singleton<GameController>.Instance.SceneGraphManager;
    if (first.CanLink && other.CanLink && first.Edge == other.Edge)
    {
      var edge = first.Edge;
      // The side in the edge's From node always sends; the reverse direction is wired only for
      // bidirectional edges.
      if (manager.GetRoot(first.transform) == edge.From)
      {
        first.CannonClientGenerator.OnContactReceiver = other.Cannon;
        if (edge.Bidirectional)
        {
          other.CannonClientGenerator.OnContactReceiver = first.Cannon;
        }
      }
      else
      {
        other.CannonClientGenerator.OnContactReceiver = first.Cannon;
        if (edge.Bidirectional)
        {
          first.CannonClientGenerator.OnContactReceiver = other.Cannon;
        }
      }
      // Returns true once wired, which ends the caller's search even if an earlier pairing
      // existed.
      return true;
    }
    return false;
  }
}
