using UnityEngine;

/// <summary>
/// Counts the player's hits on its bumper, for RendererApparateBumper to show.
/// </summary>
public class BehaviourApparateBumper : MonoBehaviour
{
	[SerializeField] PhysicsBumper Bumper;

	public int CurrentHits { get; private set; }

	void OnEnable()
	{
		if(Bumper != null) Bumper.OnPlayerHitBumper += HandleOnPlayerHitBumper;
	}
	void OnDisable()
	{
		if(Bumper != null) Bumper.OnPlayerHitBumper -= HandleOnPlayerHitBumper;
	}

	void HandleOnPlayerHitBumper(PhysicsBumper sender, BumperResult result)
	{
		CurrentHits++;
	}
}
