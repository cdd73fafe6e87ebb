// Stand-in of the Unity engine: Animator without clips or state machine. It keeps its parameters
// (a trigger stays set until reset) and, per layer, the state last played; the state's normalized
// time advances by speed per second, as if every clip were one second long.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { m_Bools[name] = true; }
        public void ResetTrigger(string name) { m_Bools[name] = false; }
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public void SetInteger(string name, int value) { m_Integers[name] = value; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }

        /// <summary>Also reads a trigger, as Unity's does.</summary>
        public bool GetBool(string name) { bool value; return m_Bools.TryGetValue(name, out value) && value; }
        public int GetInteger(string name) { int value; m_Integers.TryGetValue(name, out value); return value; }
        public float GetFloat(string name) { float value; m_Floats.TryGetValue(name, out value); return value; }

        /// <summary>
        /// Plays the state on the layer (-1: the first) from the normalized time; with no time given
        /// a state already playing keeps its time and another starts at 0, as in Unity.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            layer = Math.Max(layer, 0);
            var current = GetCurrentAnimatorStateInfo(layer);
            if (float.IsNegativeInfinity(normalizedTime))
                normalizedTime = current.IsName(stateName) ? current.normalizedTime : 0f;
            m_States[layer] = new AnimatorStateInfo { m_Name = stateName, m_NormalizedTime = normalizedTime };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            m_States.TryGetValue(layerIndex, out info);
            return info;
        }

        internal void Advance(float deltaTime)
        {
            foreach (var layer in new List<int>(m_States.Keys))
            {
                var info = m_States[layer];
                info.m_NormalizedTime += speed * deltaTime;
                m_States[layer] = info;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;

        public float normalizedTime { get { return m_NormalizedTime; } }

        /// <summary>Matches the state's name with or without its layer ("Base Layer.Idle" or "Idle").</summary>
        public bool IsName(string name)
        {
            return m_Name != null && name != null
                && (name == m_Name || name.EndsWith("." + m_Name) || m_Name.EndsWith("." + name));
        }
    }

    public sealed class AnimationState
    {
    }
}
