using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a black overlay over the screen while any fade handle lives and is enabled, and away once
/// none does, each over FadeTime in undilated time. The handles are components on this object.
/// </summary>
public class FadeManager : MonoBehaviour
{
	const float FadeTime = 0.25f;

	private float Fade;
	private Image Overlay;

	public BooleanHandle CreateFadeHandle()
	{
		return gameObject.AddComponent<BooleanHandle>();
	}

	/// <summary>
	/// True once the overlay is fully black.
	/// </summary>
	public bool IsFaded
	{
		get { return Fade >= 1f; }
	}

	void Awake()
	{
		gameObject.AddComponent<Canvas>();
		Overlay = gameObject.AddComponent<Image>();
		Overlay.color = Color.clear;
	}

	void Update()
	{
		bool held = Array.Exists(GetComponents<BooleanHandle>(), h => h.enabled);
		Fade = Mathf.MoveTowards(Fade, held ? 1f : 0f, Time.unscaledDeltaTime / FadeTime);
		Overlay.color = new Color(0f, 0f, 0f, Fade);
	}
}
