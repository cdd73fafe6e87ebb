using UnityEngine;

/// <summary>
/// Covers loading with a fade that holds while the handle lives.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	/// <summary>
	/// The handle sits among FadeManager's own fade handles, which are components on its object.
	/// </summary>
	public LoadingHandle CreateFadeHandle()
	{
		return Singleton<FadeManager>.Instance.gameObject.AddComponent<LoadingHandle>();
	}
}
