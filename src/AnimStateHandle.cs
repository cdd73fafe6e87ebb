using UnityEngine;

/// <summary>
/// Names one state of an Animator layer; it does nothing when Parent is missing or StateName is
/// empty.
/// </summary>
[System.Serializable]
public class AnimStateHandle
{
	public Animator Parent;
	public int Layer;
	public string StateName;

	public bool CanSetTimeInState
	{
		get { return Parent != null && StateName != null && StateName.Length > 0; }
	}

	public bool IsInSelectedState
	{
		get { return CanSetTimeInState && Parent.GetCurrentAnimatorStateInfo(Layer).IsName(StateName); }
	}

	/// <summary>
	/// Plays the state from the given normalized time, 0 its start and 1 its end.
	/// </summary>
	public void SetTimeInState(float normalized)
	{
		if (CanSetTimeInState)
		{
			Parent.Play(StateName, Layer, normalized);
		}
	}
}
