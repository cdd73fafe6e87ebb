// Stand-in of the Unity engine: UnityEvent and UnityAction. There is no editor to wire persistent
// calls, so listeners come only from AddListener; they are not serialized, so a clone made by
// Instantiate starts without the original's listeners, as in Unity.
using System;
using System.Collections.Generic;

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
        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke()
        {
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
