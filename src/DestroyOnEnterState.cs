/*
 * Destroys its GameObject once the animator's current state on the chosen layer is the named state
 * and its normalized time has reached the threshold. For example, 1 means after one full play of
 * the state and 0 means on entry.
 */
using UnityEngine;

[AddComponentMenu("Animation/Destroy On Enter State")]
public class DestroyOnEnterState : MonoBehaviour
{
	public AnimStateHandle State;

	public float AtOrAboveNormalizedTime;

	void Update()
	{
		// Without an animator, nothing happens.
		if(State.Parent != null)
		{
			var st = State.Parent.GetCurrentAnimatorStateInfo(State.Layer);

			if(st.IsName(State.StateName) && st.normalizedTime >= AtOrAboveNormalizedTime)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
