// Stand-in of the Unity engine: UnityEvent and UnityAction. A prefab built in code wires a call to a
// method of one of its components with AddPersistentListener, as the editor does: the call is
// serialized with the event, so a clone made by Instantiate calls its own copy of the component.
// Listeners from AddListener are not serialized, so a clone starts without them, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

        internal void AddCall(Delegate call) { m_Calls.Add(call); }
        internal void RemoveCall(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }

        /// <summary>The listeners when the invoke starts: one added meanwhile is called next time.</summary>
        internal Delegate[] Calls { get { return m_Calls.ToArray(); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [Serializable]
        class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
        }

        public void AddListener(UnityAction call) { AddCall(call); }

        /// <summary>The editor's wiring of the event to a method of a component.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = (Object)call.Target, m_MethodName = call.Method.Name });
        }

        /// <summary>The persistent calls go first, as in Unity, then the listeners added at run time.</summary>
        public void Invoke()
        {
            foreach (var p in m_PersistentCalls)
                p.m_Target.GetType().GetMethod(p.m_MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(p.m_Target, null);
            foreach (UnityAction call in Calls) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls) call(arg0);
        }
    }
}
