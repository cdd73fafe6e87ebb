// Stand-in of the Unity engine: only what the game's code uses.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe : IEquatable<Keyframe>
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

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }

		public override bool Equals(object other) { return other is Keyframe && Equals((Keyframe)other); }

		public bool Equals(Keyframe o)
		{
			return m_Time.Equals(o.m_Time) && m_Value.Equals(o.m_Value) && m_InTangent.Equals(o.m_InTangent) && m_OutTangent.Equals(o.m_OutTangent);
		}

		public override int GetHashCode()
		{
			return m_Time.GetHashCode() ^ (m_Value.GetHashCode() << 2) ^ (m_InTangent.GetHashCode() >> 2) ^ (m_OutTangent.GetHashCode() >> 1);
		}
	}
}
