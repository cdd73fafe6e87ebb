// Stand-in of the Unity engine: coroutines and what they can wait for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Finished;
        internal object m_Current;
        internal int m_YieldFrame;
        internal float m_WaitUntil;

        internal void Stop()
        {
            m_Finished = true;
        }
    }

    internal static class Coroutines
    {
        internal enum Phase { FixedUpdate, Update, EndOfFrame }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    more = false;
                }
                if (!more || c.m_Finished)
                {
                    c.m_Finished = true;
                    s_Running.Remove(c);
                    return;
                }
                var current = c.m_Routine.Current;
                if (current is IEnumerator nested) current = Start(c.m_Owner, nested, null);
                c.m_Current = current;
                c.m_YieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait) c.m_WaitUntil = Time.time + wait.m_Seconds;
                if (current is Coroutine child && child.m_Finished) continue;
                return;
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            var current = c.m_Current;
            if (current is WaitForFixedUpdate) return phase == Phase.FixedUpdate;
            if (current is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (phase != Phase.Update) return false;
            if (current is Coroutine child) return child.m_Finished;
            if (current is AsyncOperation op) return op.isDone;
            if (c.m_YieldFrame >= Time.frameCount) return false;
            if (current is WaitForSeconds) return Time.time >= c.m_WaitUntil;
            return true;
        }

        internal static void Resume(Phase phase)
        {
            foreach (var c in s_Running.ToList())
            {
                if (c.m_Finished) continue;
                if (!c.m_Owner || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                    s_Running.Remove(c);
                    continue;
                }
                if (Ready(c, phase)) Advance(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var c in s_Running.Where(c => c.m_Owner == (object)owner && c.m_MethodName == methodName).ToList())
            {
                c.Stop();
                s_Running.Remove(c);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_Running.Where(c => ReferenceEquals(c.m_Owner, owner)).ToList())
            {
                c.Stop();
                s_Running.Remove(c);
            }
        }

        internal static void Clear()
        {
            foreach (var c in s_Running) c.m_Finished = true;
            s_Running.Clear();
        }
    }
}
