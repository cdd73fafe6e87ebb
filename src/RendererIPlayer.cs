/*
 * Copies a PlayerBehaviour's events and state onto animator parameters. Harm, excite and
 * bumper-hit events fire triggers, and a fling fires OnFlingRelease. Each frame, IsCharging and
 * IsFlinging are set from the player's charge override and from whether its fling handler is
 * dragging. The player comes from the field, or else from a parent PlayerArtRoot.
 */
using UnityEngine;

[AddComponentMenu("Animation/Renderer IPlayer")]
public class RendererIPlayer : MonoBehaviour 
{
	public PlayerBehaviour Player;
	
	[LimitAnimParameter(LimitAnimParameterType.Trigger)]
	public AnimParameterSelector OnHarmed;
	[LimitAnimParameter(LimitAnimParameterType.Bool)]
	public AnimParameterSelector IsCharging;
	[LimitAnimParameter(LimitAnimParameterType.Trigger)]
	public AnimParameterSelector OnCannoned;
	[LimitAnimParameter(LimitAnimParameterType.Trigger)]
	public AnimParameterSelector OnBumperHit;
	[LimitAnimParameter(LimitAnimParameterType.Trigger)]
	public AnimParameterSelector OnFlingRelease;
	[LimitAnimParameter(LimitAnimParameterType.Bool)]
	public AnimParameterSelector IsFlinging;
	
	void OnEnable()
	{
		// The lookup runs on each enable while Player is unassigned; once found, the player stays
		// assigned.
		if (Player == null)
		{
			PlayerArtRoot root = GetComponentInParent<PlayerArtRoot>();
			
			if (root != null)
			{
				Player = root.PlayerParent;
			}
		}
		
		// Each enable subscribes and each disable unsubscribes on the same Player, so handlers are
		// not added twice across enable cycles.
		if (Player != null)
		{
			Player.OnPlayerHarmed += HandleOnPlayerHarmed;
			Player.OnPlayerExcited += HandleOnPlayerExcited;
			Player.OnPlayerHitBumper += HandleOnPlayerHitBumper;
			if (Player.FlingHandler != null)
			{
				Player.flingHandler.OnFling += HandleOnFling;
			}
		}
	}
	
	void OnDisable ()
	{
		if (Player != null)
		{
			Player.OnPlayerHarmed -= HandleOnPlayerHarmed;
			Player.OnPlayerExcited -= HandleOnPlayerExcited;
			Player.OnPlayerHitBumper -= HandleOnPlayerHitBumper;
			if (Player.FlingHandler != null)
			{
				Player.flingHandler.OnFling -= HandleOnFling;
			}
		}
	}
	
	void Update()
	{
		// True only when the player and its IsCharging both exist and IsCharging is overridden; a
		// missing player reads as false.
		IsCharging.ApplyBool(Player != null && Player.IsCharging != null && Player.IsCharging.IsOverriden);
		
		if (Player != null && Player.flingHandler != null && Player.flingHandler.IsDragging)
		{
			IsFlinging.ApplyBool(true);
		}
		else
		{
			IsFlinging.ApplyBool(false);
		}
	}
	
	private void HandleOnPlayerHarmed (object sender, System.EventArgs e)
	{
		OnHarmed.ApplyTrigger();
	}
	
	private void HandleOnPlayerExcited (object sender, System.EventArgs e)
	{
		// An excited event drives the OnCannoned trigger.
		OnCannoned.ApplyTrigger();
	}
	
	private void HandleOnFling (FlingResult velocity)
	{
		OnFlingRelease.ApplyTrigger();
	}
	
	private void HandleOnPlayerHitBumper(PhysicsBumper sender, BumperResult result)
	{
		OnBumperHit.ApplyTrigger();
	}
}
