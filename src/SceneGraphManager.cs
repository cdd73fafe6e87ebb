/*
 * Keeps a map between scene root transforms and the SceneNode each belongs to, loads the nodes the
 * current node needs as additive scenes, and unloads roots whose nodes are no longer needed. When
 * a root is unloaded, its ISleepable components write state into the Serializer, and they read it
 * back when a root for the same scene path wakes. Each frame, Update wakes roots registered since
 * the last frame, then updates the pending async operation and runs a loading pass. ActivateNode
 * changes which nodes are wanted. In OnTrigger mode, TriggerLoad decides when loads may finish and
 * when unloads happen.
 */
using System;
using ModestTree.Zenject;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class SceneGraphManager : MonoBehaviour
{
  /// <summary>
  /// Per-node roots; an entry is removed when its last root is unregistered or purged, so a key
  /// here means the node has live roots.
  /// </summary>
  private Dictionary<SceneNode, SceneGraphNodeInfo> ByNode = new Dictionary<SceneNode, SceneGraphNodeInfo>();
  /// <summary>
  /// Reverse map from root transform to node, used by GetRoot and GetRootTransform to resolve any
  /// descendant.
  /// </summary>
  private Dictionary<Transform, SceneNode> ByTransform = new Dictionary<Transform, SceneNode>();
  /// <summary>
  /// Nodes whose loading may complete; in OnTrigger mode it only grows through TriggerLoad and
  /// otherwise shrinks to the wanted set.
  /// </summary>
  private HashSet<SceneNode> ToFullyLoad = new HashSet<SceneNode>();
  /// <summary>
  /// Nodes counted as loaded, seeded in Awake with the starting scene so it is never loaded again.
  /// </summary>
  private HashSet<SceneNode> PresentNodes = new HashSet<SceneNode>();
  /// <summary>
  /// Sleep data keyed by scene runtime path and ISleepable UniqueID.
  /// </summary>
  private Serializer Serializer = new Serializer();

  private SceneNode CurrentNode;
  private int numTransitions;

  public SceneGraphLoadingStyle LoadStyle = SceneGraphLoadingStyle.AsyncPreloadFirst;

  /// <summary>
  /// At most one async load is outstanding; LoadSceneNodeAsync throws if asked to start a second.
  /// </summary>
  private AsyncLoadManager.IAsyncLoadOperation CurrentOp;
  /// <summary>
  /// Set when TriggerLoad runs during an async load so the operation may complete; cleared once
  /// PresentNodes equals ToFullyLoad.
  /// </summary>
  private bool AsyncTriggered;

  public SceneGraphCompleteLoad CompleteLoad;

  [InjectOptional]
  public ISceneGraphTransitionDelegate TransitionDelegate {
    get;
    set;
  }

  [Inject]
  public AsyncLoadManager AsyncManager {
    get;
    private set;
  }

  public bool Loading {
    get {
      return IsAsyncLoading();
    }
  }

  public int NumTransitions {
    get {
      return numTransitions;
    }
  }

  /// <summary>
  /// A transform already registered is ignored, even for a different node; a new root starts not
  /// woken, so the next Update wakes it.
  /// </summary>
  public void RegisterSceneRoot(Transform transform, SceneNode node)
  {
    if (!ByTransform.ContainsKey(transform))
    {
      ByTransform.Add(transform, node);
      if (!ByNode.ContainsKey(node))
      {
        ByNode.Add(node, new SceneGraphNodeInfo());
      }
      ByNode[node].Roots.Add(transform, new SceneGraphRootInfo());
    }
  }

  /// <summary>
  /// State is saved only for roots that have woken, so an unwoken root leaves no sleep data behind.
  /// </summary>
  public void UnregisterSceneRoot(Transform t)
  {
    if (ByTransform.ContainsKey(t))
    {
      var node = ByTransform[t];
      if (node != null)
      {
        if (ByNode[node].Roots[t].HasWokenUp)
        {
          PutSceneRootToSleep(t, node);
        }
        ByTransform.Remove(t);
        ByNode[node].Roots.Remove(t);
        if (ByNode[node].Roots.Count == 0)
        {
          ByNode.Remove(node);
        }
      }
    }
  }

  private void PutSceneRootToSleep(Transform t, SceneNode node)
  {
    // Inactive children are included; components with a null UniqueID are skipped on both sleep
    // and wake.
    var sleepables = t.GetComponentsInChildren(typeof(ISleepable), true);
    foreach (var item in sleepables)
    {
      var o = (ISleepable)item;
      if (o.UniqueID != null) {
        o.PrepareForSleep(Serializer.WriteInfo(node.SceneToLoad.RuntimePath, o.UniqueID));
      }
    }
  }

  void Awake()
  {
    // Injection must run before anything uses AsyncManager.
    SuperInjector.SuperInject(this);
    ClearAllSleepData();
    SceneNode startingScene = GameVarDatabase.SceneNodeForRuntimePath(Application.loadedLevelName);
    if (startingScene != null)
    {
      PresentNodes.Add(startingScene);
    }
  }

  private void ClearAllSleepData()
  {
    Serializer.Clear();
  }

  /// <summary>
  /// Waking comes before the loading pass, so a root unloaded in the same frame is already marked
  /// woken and gets its state saved.
  /// </summary>
  void Update()
  {
    foreach (var node in ByNode)
    {
      foreach (var transform in node.Value.Roots)
      {
        if (!transform.Value.HasWokenUp)
        {
          WakeUpSceneRoot(transform.Key, node.Key);
          transform.Value.HasWokenUp = true;
        }
      }
    }
    UpdateCurrentOp();
    UpdateLoading(false, false);
  }

  private void WakeUpSceneRoot(Transform t, SceneNode node)
  {
    var sleepables = t.GetComponentsInChildren(typeof(ISleepable), true);
    // A single surrogate, created only when needed, is shared by every component that has no saved
    // data.
    NullWakeSurrogate nullWaker = null;
    foreach (var item in sleepables)
    {
      var o = (ISleepable)item;
      if (o.UniqueID != null)
      {
        if (Serializer.HasSavedInfo(node.SceneToLoad.RuntimePath, o.UniqueID))
        {
          // Exceptions are logged per component, so one failure does not stop the rest from
          // waking.
          try
          {
            o.WakeFromSleep(Serializer.ReadSavedInfo(node.SceneToLoad.RuntimePath, o.UniqueID));
          }
          catch (Exception ex)
          {
            UnityEngine.Debug.LogError(ex.ToString());
          }
        }
        else {
          if (nullWaker == null)
          {
            nullWaker = new NullWakeSurrogate();
          }
          try
          {
            o.WakeFromSleep(nullWaker);
          }
          catch (Exception ex)
          {
            UnityEngine.Debug.LogError(ex.ToString());
          }
        }
      }
    }
    // Saved info for the node is used once and cleared when the last of its roots to wake has woken,
    // so a later reload without a new sleep starts from the null surrogate.
    if (ByNode[node].Roots.Values.Count(r => !r.HasWokenUp) <= 1)
    {
      // With two unwoken roots, the first call counts 2 and keeps the data; the second counts 1,
      // because Update sets HasWokenUp only after this returns, so the data is cleared.
      Serializer.ClearInfos(node.SceneToLoad.RuntimePath);
    }
  }

  private void UpdateLoading(bool isAfterAsync, bool isTriggered)
  {
    SceneGraphLoadingStyle style = LoadStyle;
    // Nothing runs while a load is in progress or before a node has been activated.
    if (!IsAsyncLoading() && CurrentNode != null)
    {
      UpdateNodesThatShouldBePresent(PresentNodesCached);
      var curPresentNodes = PresentNodesCached;

      // unload scene roots needed
      if (CompleteLoad != SceneGraphCompleteLoad.OnTrigger || isTriggered)
      {
        // ToArray takes a snapshot because UnregisterSceneRoot removes entries from ByTransform
        // during the loop.
        var toUnload = (from o in ByTransform where !PresentNodes.Intersect(curPresentNodes).Contains(o.Value) select o.Key).ToArray();
        if (toUnload.Length > 0)
        {
          foreach (var transform in toUnload)
          {
            var hierarchy = transform.GetComponent<SceneGraphHierarchy>();
            // Roots whose hierarchy disables automatic cleanup stay registered and loaded.
            if (hierarchy == null || hierarchy.AutomaticCleanup == true)
            {
              UnityEngine.Debug.Log("Unloading Scene Root '" + transform.gameObject.name + "'");
              UnregisterSceneRoot(transform);
              GameObject.DestroyImmediate(transform.gameObject);
            }
          }
          //garbage collect
          Resources.UnloadUnusedAssets();
        }
      }

      // do the initial and subsequent loading (which must be done from from ToFullyLoad because it doesn't take the initial trigger if necessary)
      if (CompleteLoad != SceneGraphCompleteLoad.OnTrigger) {
        ToFullyLoad.Clear();
        ToFullyLoad.UnionWith(curPresentNodes);
      } else {
        ToFullyLoad.IntersectWith(curPresentNodes);
      }

      // With AsyncPreloadFirst, the pass that follows a finished async load loads the remaining
      // nodes blocking; for example, priorities 5 and 2 load in that order.
      if (style == SceneGraphLoadingStyle.Direct || (style == SceneGraphLoadingStyle.AsyncPreloadFirst && isAfterAsync))
      {
        // blocking load in all cases
        foreach (var node in ToFullyLoad.Except(PresentNodes).Except(ByNode.Keys).OrderByDescending(o => {return o.LoadingPriority;}))
        {
          AsyncManager.TryLoadSceneAdditive(node.SceneToLoad.RuntimePath);
        }
        PresentNodes.UnionWith(ToFullyLoad);
      }
      else if (AsyncManager.CanBeginAsyncLoad)
      {
        // add one at a time
        SceneNode highestPriority = null;
        // Strict greater-than keeps the first node found when priorities tie.
        foreach (var node in ToFullyLoad)
        {
          if (!ByNode.ContainsKey(node) && !PresentNodes.Contains(node))
          {
            if (highestPriority == null || node.LoadingPriority > highestPriority.LoadingPriority)
            {
              highestPriority = node;
            }
          }
        }
        // When nothing allowed to complete is missing, a wanted node is still started so it can
        // preload until a trigger allows completion.
        if (highestPriority == null)
        {
          foreach (var node in curPresentNodes)
          {
            if (!ByNode.ContainsKey(node) && !PresentNodes.Contains(node))
            {
              if (highestPriority == null || node.LoadingPriority > highestPriority.LoadingPriority)
              {
                highestPriority = node;
              }
            }
          }
        }
        if (highestPriority != null)
        {
          StartCoroutine(LoadSceneNodeAsync(highestPriority));
        }
      }
      // Drops nodes that are no longer wanted, so they can be loaded again later.
      PresentNodes.IntersectWith(curPresentNodes);
      if (AsyncTriggered && PresentNodes.SetEquals(ToFullyLoad))
      {
        AsyncTriggered = false;
      }
    }
  }

  /// <summary>
  /// Waits for the manager to be free, starts one load, waits for it to finish, marks the node
  /// present, then runs a pass as after-async and triggered so unloads and blocking loads proceed
  /// even in OnTrigger mode.
  /// </summary>
  System.Collections.IEnumerator LoadSceneNodeAsync(SceneNode node)
  {
    while (!AsyncManager.CanBeginAsyncLoad)
    {
      yield return null;
    }
    if (CurrentOp == null)
    {
      CurrentOp = AsyncManager.TryLoadSceneAdditiveAsync(node.SceneToLoad.RuntimePath);
      // Applies the completion rule at once instead of waiting for the next Update.
      UpdateCurrentOp();
    }
    else
    {
      throw new System.ArgumentException("Attempted to load two scenes asynchronously at once");
    }
    while (!CurrentOp.IsFinished)
    {
      yield return null;
    }
    CurrentOp = null;
    PresentNodes.Add(node);
    while (!AsyncManager.CanBeginAsyncLoad)
    {
      yield return null;
    }
    UpdateLoading(true, true);
  }
  
  private void UpdateCurrentOp()
  {
    if (CurrentOp != null)
    {
      // Completion is allowed after a trigger; otherwise only when CompleteLoad is Asap.
      CurrentOp.AllowLoadCompletion = AsyncTriggered ? true : (CompleteLoad == SceneGraphCompleteLoad.Asap);
    }
  }

  private bool IsAsyncLoading()
  {
    // Also counts as loading while the manager is busy with other work.
    return (CurrentOp != null || !AsyncManager.CanBeginAsyncLoad);
  }

  void OnLevelWasLoaded(int level)
  {
    Purge();
  }

  /// <summary>
  /// Unity compares destroyed objects as null, so this drops roots destroyed by the level change,
  /// then nodes left with no roots.
  /// </summary>
  private void Purge()
  {
    foreach (var nodeInfo in ByNode.Values)
    {
      nodeInfo.Purge();
    }
    ByNode = (from pair in ByNode where pair.Value.Roots.Count > 0 select pair).ToDictionary((pair) => { return pair.Key; }, (pair) => { return pair.Value; });
    ByTransform = (from pair in ByTransform where !isDestroyed(pair.Key) select pair).ToDictionary((pair) => { return pair.Key; }, (pair) => { return pair.Value; });
  }

  private static bool isDestroyed(Transform t)
  {
    return t == null;
  }

  public bool HasSceneRoots(SceneNode node)
  {
    return ByNode.ContainsKey(node) && ByNode[node] != null;
  }

  public bool IsPresent(SceneNode node)
  {
    return PresentNodes.Contains(node);
  }

  /// <summary>
  /// Replaces the allowed set with the current wanted set and runs a triggered pass; if a load is
  /// still running, the flag lets it complete.
  /// </summary>
  public void TriggerLoad()
  {
    ToFullyLoad.Clear();
    ToFullyLoad.UnionWith(NodesThatShouldBePresent);
    UpdateLoading(false, true);
    if (IsAsyncLoading())
    {
      AsyncTriggered = true;
    }
  }

  public Transform[] ListSceneRoots(SceneNode node)
  {
    // Returns null rather than an empty array when the node has no roots.
    Transform[] result = null;
    if (HasSceneRoots(node))
    {
      result = ByNode[node].Roots.Keys.ToArray();
    }
    return result;
  }

  /// <summary>
  /// Walks up the parents to the nearest registered root, or returns null if the chain reaches the
  /// top.
  /// </summary>
  public Transform GetRootTransform(Transform t)
  {
    var cur = t;
    while (cur != null)
    {
      if (ByTransform.ContainsKey(cur))
      {
        return cur;
      }
      cur = cur.parent;
    }
    return null;
  }

  public SceneNode GetRoot(Transform t)
  {
    var cur = t;
    while (cur != null)
    {
      if (ByTransform.ContainsKey(cur))
      {
        return ByTransform[cur];
      }
      cur = cur.parent;
    }
    return null;
  }

  private void UpdateNodesThatShouldBePresent(HashSet<SceneNode> set)
  {
    // The wanted set is the current node, its seamless adjacent nodes and its extra nodes; it is
    // empty when no node is active.
    set.Clear();
    if (CurrentNode != null)
    {
      PresentNodesCached.Add(CurrentNode);
      foreach(var edge in CurrentNode.GetAdjacentEdgesSeamless()) {
        PresentNodesCached.Add(edge);
      }
      foreach (var node in CurrentNode.ExtraNodesToMakePresent)
      {
        PresentNodesCached.Add(node);
      }
    }
  }

  /// <summary>
  /// Refilled on each loading pass, so its contents are valid only during a pass.
  /// </summary>
  HashSet<SceneNode> PresentNodesCached = new HashSet<SceneNode>();

  private IEnumerable<SceneNode> NodesThatShouldBePresent
  {
    get
    {
      if (CurrentNode != null)
      {
        yield return CurrentNode;
        foreach (var node in CurrentNode.GetAdjacentEdgesSeamless().Union(CurrentNode.ExtraNodesToMakePresent))
        {
          yield return node;
        }
      }
    }
  }

  /// <summary>
  /// Repeated activation of the same node neither counts nor notifies; no load starts here, only on
  /// the next loading pass.
  /// </summary>
  public void ActivateNode(SceneNode node)
  {
    if (node != CurrentNode)
    {
      CurrentNode = node;
      numTransitions++;
      if (TransitionDelegate != null)
      {
        TransitionDelegate.SceneNodeBecameActive(node);
      }
    }
  }

  public SceneNode GetCurrentNode {
    get {
      return CurrentNode;
    }
  }

  /// <summary>
  /// If a load is in progress, triggering lets the pending operation complete.
  /// </summary>
  void OnDestroy()
  {
    if (IsAsyncLoading())
    {
      TriggerLoad();
      UpdateCurrentOp();
    }
  }

  private class SceneGraphNodeInfo
  {
    public Dictionary<Transform, SceneGraphRootInfo> Roots = new Dictionary<Transform, SceneGraphRootInfo>();

    public void Purge()
    {
      this.Roots = (from pair in Roots where !isDestroyed(pair.Key) select pair).ToDictionary((pair) => { return pair.Key; }, (pair) => { return pair.Value; });
    }
  }

  private class SceneGraphRootInfo
  {
    public bool HasWokenUp = false;
  }
}
