// Stand-in of the Unity engine: the host's side of it. The host (the example program or a test)
// starts the engine, builds its scenes and steps frames; Time advances by what it passes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static bool s_Started;
        static float s_FixedAccumulator;

        /// <summary>What Debug.isDebugBuild answers; the host sets it.</summary>
        public static bool IsDebugBuild { get; set; }

        /// <summary>Exceptions that game code threw inside engine messages, logged as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static bool BuildingAssets { get; private set; }

        internal static IEnumerable<GameObject> SceneObjects { get { return s_Objects.Where(g => !g.m_Destroyed).ToList(); } }

        /// <summary>Starts the engine: runs every [RuntimeInitializeOnLoadMethod] once.</summary>
        public static void Start()
        {
            if (s_Started) return;
            s_Started = true;
            try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
            Resources.s_BuiltInPhase = true;
            var engine = typeof(Engine).Assembly.GetName().Name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.FullName))
            {
                if (!assembly.GetReferencedAssemblies().Any(r => r.Name == engine)) continue;
                Type[] types;
                try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types)
                    foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                            method.Invoke(null, null);
            }
            Resources.s_BuiltInPhase = false;
        }

        /// <summary>Destroys every scene object and forgets the frame state, for the next run or test.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.Where(g => g.transform.parent == null).ToList())
                if (!go.m_Destroyed) DestroyNow(go);
            foreach (var so in s_ScriptableObjects.ToList()) so.m_Destroyed = true;
            s_Objects.Clear();
            s_ScriptableObjects.Clear();
            s_PendingStart.Clear();
            s_DestroyQueue.Clear();
            Coroutines.Clear();
            Exceptions.Clear();
            s_FixedAccumulator = 0f;
            Time.ResetClock();
            Resources.ClearRegisteredContent();
            ResetModules();
            ResetRender();
            ResetUi();
        }

        static partial void ResetModules();
        static partial void ResetUi();
        static partial void SimulatePhysics(float step);
        static partial void BeforeUpdate();
        static partial void AfterLateUpdate();
        static partial void AfterLateUpdateUi();
        static partial void EnabledChanged(Component component, bool enabled);
        static partial void RenderFrame();
        static partial void ResetRender();

        /// <summary>Builds an asset (a prefab): its objects are not in the scene and get no messages.</summary>
        public static T CreateAsset<T>(Func<T> build) where T : Object
        {
            var was = BuildingAssets;
            BuildingAssets = true;
            try { return build(); }
            finally { BuildingAssets = was; }
        }

        /// <summary>Runs the given number of frames of deltaTime seconds each.</summary>
        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>Runs frames until the condition holds or the frame limit is reached; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 600, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Step(deltaTime);
            return condition();
        }

        /// <summary>One frame: fixed steps and physics, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            StartPending();
            s_FixedAccumulator += deltaTime * Time.timeScale;
            // Unity clamps a frame's time with Time.maximumDeltaTime, which also limits its fixed
            // steps. This loop has no such cap: a long deltaTime runs as many fixed steps as the
            // accumulated time holds.
            while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixedStep();
                Broadcast("FixedUpdate");
                SimulatePhysics(Time.fixedDeltaTime);
                Coroutines.Resume(Coroutines.Phase.FixedUpdate);
                Time.EndFixedStep();
            }
            StartPending();
            BeforeUpdate();
            Broadcast("Update");
            Coroutines.Resume(Coroutines.Phase.Update);
            Broadcast("LateUpdate");
            AfterLateUpdate();
            AfterLateUpdateUi();
            RenderFrame();
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            // Unity destroys objects after the current Update loop but before rendering. Here a
            // destroy that falls due this frame runs only after rendering and the end-of-frame
            // coroutines, so the object takes part in both.
            ProcessDestroyQueue();
        }

        /// <summary>The host pauses (true) or resumes (false) the app: every live behaviour hears OnApplicationPause.</summary>
        public static void PauseApplication(bool paused)
        {
            foreach (var mb in LiveBehaviours().ToList()) Messages.Send(mb, "OnApplicationPause", paused);
        }

        static void StartPending()
        {
            while (s_PendingStart.Count > 0)
            {
                var pending = s_PendingStart.ToList();
                s_PendingStart.Clear();
                foreach (var mb in pending)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.m_Enabled) continue;
                    mb.m_Started = true;
                    Messages.Send(mb, "Start", null);
                }
            }
        }

        internal static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (var go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Enabled && mb.m_Started && !mb.m_Destroyed) yield return mb;
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (var mb in LiveBehaviours().ToList())
                if (mb.m_Enabled && !mb.m_Destroyed) Messages.Send(mb, message, null);
        }

        internal static void Register(GameObject go)
        {
            if (!go.m_IsAsset) s_Objects.Add(go);
        }

        internal static void Register(ScriptableObject so)
        {
            if (!BuildingAssets) s_ScriptableObjects.Add(so);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
                return s_Objects.Where(g => !g.m_Destroyed && g.activeInHierarchy).Cast<Object>().ToList();
            var found = new List<Object>();
            foreach (var go in s_Objects)
                if (!go.m_Destroyed && go.activeInHierarchy)
                    found.AddRange(go.m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)));
            found.AddRange(s_ScriptableObjects.Where(s => !s.m_Destroyed && type.IsInstanceOfType(s)));
            return found;
        }

        /// <summary>Brings a component's messages up to date with its object's state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(Component c)
        {
            var go = c.m_GameObject;
            if (c.m_Destroyed || go == null || go.m_IsAsset || go.m_Destroying) return;
            bool active = go.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour) Messages.Send(c, "Awake", null);
                if (c.m_Destroyed || go.m_Destroying) return;
                active = go.activeInHierarchy;
            }
            bool want = active && (!(c is Behaviour b) || b.enabled) && (!(c is Renderer r) || r.enabled);
            if (want == c.m_Enabled) return;
            c.m_Enabled = want;
            if (c is MonoBehaviour mb)
            {
                if (want)
                {
                    if (!mb.m_Started) s_PendingStart.Add(mb);
                    Messages.Send(c, "OnEnable", null);
                }
                else
                {
                    Messages.Send(c, "OnDisable", null);
                    if (!active) Coroutines.StopAll(mb);
                }
            }
            EnabledChanged(c, want);
        }

        internal static void RefreshHierarchy(GameObject root)
        {
            foreach (var go in root.SelfAndDescendants(true).ToList())
                foreach (var c in go.m_Components.ToArray())
                    Refresh(c);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, delay <= 0f ? float.NegativeInfinity : Time.time + delay));
        }

        static void ProcessDestroyQueue()
        {
            var due = s_DestroyQueue.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due)
            {
                s_DestroyQueue.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.m_Destroying) return;
                var all = go.SelfAndDescendants(true).ToList();
                foreach (var g in all) g.m_Destroying = true;
                // As in Unity, the components still find each other in their OnDisable and OnDestroy.
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (!c.m_Destroyed) EndComponent(c);
                foreach (var g in all)
                {
                    g.m_Destroyed = true;
                    foreach (var c in g.m_Components) c.m_Destroyed = true;
                }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                foreach (var g in all) s_Objects.Remove(g);
            }
            else if (obj is Transform t)
            {
                // Unity refuses to destroy a Transform and logs an error instead. This stub
                // destroys the Transform's whole game object.
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                if (c.m_Destroyed) return;
                c.m_Destroyed = true;
                EndComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else if (obj is ScriptableObject so)
            {
                if (so.m_Destroyed) return;
                so.m_Destroyed = true;
                Messages.Send(so, "OnDisable", null);
                Messages.Send(so, "OnDestroy", null);
                s_ScriptableObjects.Remove(so);
            }
            else if (obj != null)
            {
                obj.m_Destroyed = true;
            }
        }

        static void EndComponent(Component c)
        {
            if (c.m_Enabled)
            {
                c.m_Enabled = false;
                if (c is MonoBehaviour) Messages.Send(c, "OnDisable", null);
                EnabledChanged(c, false);
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                if (mb.m_Awoken) Messages.Send(c, "OnDestroy", null);
            }
        }

        /// <summary>Unity logs an exception thrown by a script and goes on with the frame.</summary>
        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }
    }
}
