// Stand-in of the Unity engine: Application. Engine scenes are not written: the host registers, by
// name, a method that builds what a scene holds; build indices follow the order of registration, and
// an unknown name loads an empty scene. A load happens at the end of the frame that asks for it, as
// in Unity 4. A non-additive load destroys every object not under a DontDestroyOnLoad root, builds
// the scene, makes it loadedLevel/loadedLevelName and sends OnLevelWasLoaded; an additive load only
// builds. An async load reaches progress 0.9 in the next frame, waits there while
// allowSceneActivation is false, then loads; async loads run one after another.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        struct Load
        {
            public string Name;
            public bool Additive;
            public AsyncOperation Operation;
        }

        static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Load> s_Loads = new List<Load>();
        static readonly List<Load> s_AsyncLoads = new List<Load>();

        static Application() { Reset(); }

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static SystemLanguage systemLanguage { get; }
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; }

        /// <summary>Host side: registers a scene (build may be null for an empty one); again replaces its build.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int index = IndexOf(name);
            if (index >= 0) s_Scenes[index] = new KeyValuePair<string, Action>(name, build);
            else s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        static int IndexOf(string name)
        {
            return s_Scenes.FindIndex(s => s.Key == name);
        }

        public static void LoadLevel(string name) { s_Loads.Add(new Load { Name = name }); }
        public static void LoadLevelAdditive(string name) { s_Loads.Add(new Load { Name = name, Additive = true }); }
        public static AsyncOperation LoadLevelAsync(string name) { return LoadAsync(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return LoadAsync(name, true); }

        static AsyncOperation LoadAsync(string name, bool additive)
        {
            var operation = new AsyncOperation();
            s_AsyncLoads.Add(new Load { Name = name, Additive = additive, Operation = operation });
            return operation;
        }

        /// <summary>A registered scene is fully streamed.</summary>
        public static bool CanStreamedLevelBeLoaded(string name) { return IndexOf(name) >= 0; }
        public static float GetStreamProgressForLevel(string name) { return IndexOf(name) >= 0 ? 1f : 0f; }

        internal static void EndOfFrame()
        {
            var loads = s_Loads.ToList();
            s_Loads.Clear();
            foreach (var load in loads) Perform(load);
            if (s_AsyncLoads.Count == 0) return;
            var next = s_AsyncLoads[0];
            if (next.Operation.progress < 0.9f)
            {
                next.Operation.progress = 0.9f;
            }
            else if (next.Operation.allowSceneActivation)
            {
                s_AsyncLoads.RemoveAt(0);
                Perform(next);
                next.Operation.progress = 1f;
                next.Operation.isDone = true;
            }
        }

        static void Perform(Load load)
        {
            int index = IndexOf(load.Name);
            if (!load.Additive)
            {
                foreach (var root in Engine.SceneObjects.Where(g => g.transform.parent == null && !g.m_DontDestroyOnLoad).ToList())
                    Engine.DestroyNow(root);
                loadedLevel = index;
                loadedLevelName = load.Name;
            }
            if (index >= 0 && s_Scenes[index].Value != null) s_Scenes[index].Value();
            if (!load.Additive) Engine.SendLevelWasLoaded(index);
        }

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Loads.Clear();
            s_AsyncLoads.Clear();
            loadedLevel = -1;
            loadedLevelName = "";
        }
    }

    public enum SystemLanguage
    {
        English
    }
}
