/*
 * At Start, if this object sits under a PlayerArtRoot whose player has a hide manager, adds a
 * DisableRendererWithHandle bound to that manager and passes on Recursive; otherwise it does
 * nothing.
 */
using UnityEngine;

public class DisableRendererWhenPlayerHidden : MonoBehaviour
{
	[SerializeField]
	bool	Recursive;

	void Start()
	{
		var root = GetComponentInParent<PlayerArtRoot>();

		if(root != null && root.PlayerParent != null  && root.PlayerParent.HidePlayer != null)
		{
			var disable = this.gameObject.AddComponent<DisableRendererWithHandle>();

			disable.Recursive = Recursive;
			disable.Manager = root.PlayerParent.HidePlayer;
		}
	}
}
