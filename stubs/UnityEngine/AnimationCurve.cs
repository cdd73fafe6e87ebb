// Stand-in of the Unity engine: only what the game's code uses.
using System;

namespace UnityEngine
{
	// Keys sorted by time; Hermite segments between keys, held at the end values outside their range.
	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_KeyArray;

		// Also valid when the object was made without running a constructor.
		Keyframe[] m_Keys
		{
			get { return m_KeyArray ?? (m_KeyArray = new Keyframe[0]); }
			set { m_KeyArray = value; }
		}

		public AnimationCurve() { m_KeyArray = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { SetKeys(keys); }

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set { SetKeys(value); }
		}

		public int length { get { return m_Keys.Length; } }

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		void SetKeys(Keyframe[] keys)
		{
			Keyframe[] copy = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			// Stable sort by time.
			for (int i = 1; i < copy.Length; i++)
			{
				Keyframe k = copy[i];
				int j = i - 1;
				while (j >= 0 && copy[j].time > k.time) { copy[j + 1] = copy[j]; j--; }
				copy[j + 1] = k;
			}
			m_Keys = copy;
		}

		public float Evaluate(float time)
		{
			int n = m_Keys.Length;
			if (n == 0) return 0f;
			if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
			if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
			int i = 0;
			while (i < n - 2 && time >= m_Keys[i + 1].time) i++;
			return EvaluateSegment(m_Keys[i], m_Keys[i + 1], time);
		}

		static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
		{
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			float m0 = k0.outTangent, m1 = k1.inTangent;
			// An infinite tangent makes a stepped (constant) segment.
			if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
