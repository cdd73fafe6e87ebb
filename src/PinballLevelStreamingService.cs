/*
 * Builds PendingStreamedLevelLoad objects that track whether a target scene and the scenes it
 * needs have been streamed and can be loaded. For the checkpoint-load scene, the set holds every
 * scene in the graph of the current profile's checkpoint level; for other scenes, only the target
 * itself. Each set also gets the load manager's empty scene when one is configured. Callers poll
 * CanLoadScene or PercentLoaded and then call TryChangeToLevelAsync, which passes only SceneToLoad
 * to the AsyncLoadManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PinballLevelStreamingService
{
    private AsyncLoadManager LoadManager;

    public PinballLevelStreamingService(AsyncLoadManager loadManager)
    {
        this.LoadManager = loadManager;
    }

    public PendingStreamedLevelLoad PendingLoadForScene(string scene)
    {
        var chkpt = PinballBuildScenes.LOAD_CHECKPOINT_SCENE.RuntimePath;
        if (scene == chkpt)
        {
            var node = PlayerProfileManager.Instance.Current.GetCheckpoint().Level;
            var allNodesPaths = GameVarDatabase.NodesInGraph(node).Select(o => o.SceneToLoad.RuntimePath);
            return new PendingStreamedLevelLoad(LoadManager, chkpt, allNodesPaths);
        }

        // Looks up the scene node whose runtime path equals scene; when none matches, the scene
        // path is used as given.
        var sceneNode = GameVarDatabase.AllSceneNodes().FirstOrDefault(o => o.SceneToLoad.RuntimePath == scene);
        if (sceneNode != null)
        {
            return new PendingStreamedLevelLoad(LoadManager, sceneNode.SceneToLoad.RuntimePath);
        }

        return new PendingStreamedLevelLoad(LoadManager, scene);
    }

    public class PendingStreamedLevelLoad
    {
        private AsyncLoadManager LoadManager;
        private List<string> Levels;

        internal PendingStreamedLevelLoad(AsyncLoadManager LoadManager, string SceneToLoad, IEnumerable<string> extraScenesToLoad = null)
        {
            this.LoadManager = LoadManager;

            if (extraScenesToLoad != null)
            {
                Levels = extraScenesToLoad.ToList();
            }
            else
            {
                Levels = new List<string>();
            }
            
            // The Contains checks keep the empty scene and the target to one entry each, even if
            // the graph already lists them.
            if (!string.IsNullOrEmpty(LoadManager.EmptySceneRuntimePath) && !Levels.Contains(LoadManager.EmptySceneRuntimePath))
            {
                Levels.Add(LoadManager.EmptySceneRuntimePath);
            }
            if(!Levels.Contains(SceneToLoad))
            {
                Levels.Add(SceneToLoad);
            }

            this.SceneToLoad = SceneToLoad;
        }

        // If we're loading a level other than a checkpoint, this may be off
        public string SceneToLoad { get; private set; }

        public bool CanLoadScene {
            get {
                // Ready only when the load manager can begin a load and every listed scene reports
                // that it can be streamed; one unready scene makes this false.
                if (!LoadManager.CanBeginAsyncLoad)
                {
                    return false;
                }
                foreach(var scene in Levels)
                {
                    if (!Application.CanStreamedLevelBeLoaded(scene))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public float PercentLoaded {
            get {
                // Reports the least-progressed scene, so progress values of 1.0 and 0.4 give 0.4;
                // with no scenes the result is 0.
                float? minA = null;
                foreach(var scene in Levels)
                {
                    float p = Application.GetStreamProgressForLevel(scene);
                    if(!minA.HasValue || p < minA.Value)
                    {
                        minA = p;
                    }
                }

                if (!minA.HasValue)
                    return 0;

                return minA.Value;
            }
        }

        public void TryChangeToLevelAsync()
        {
            // Throws instead of starting a load while any required scene is still streaming.
            if (!CanLoadScene)
            {
                throw new Exception("Tried to change to streamed level when level was not ready");
            }
            LoadManager.TryLoadSceneAsync(SceneToLoad);
        }
    }
}
