// Stand-in of the Unity engine: only what the game's code uses.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		float m_Time;
		float m_Value;
		float m_InTangent;
		float m_OutTangent;

		public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
		}

		/// <summary>
		/// Read-only here; in Unity, time, value and both tangents can also be set.
		/// </summary>
		public float time { get { return m_Time; } }
		public float value { get { return m_Value; } }
		public float inTangent { get { return m_InTangent; } }
		public float outTangent { get { return m_OutTangent; } }

		public bool Equals(Keyframe o)
		{
			return m_Time.Equals(o.m_Time) && m_Value.Equals(o.m_Value) && m_InTangent.Equals(o.m_InTangent) && m_OutTangent.Equals(o.m_OutTangent);
		}
	}
}
