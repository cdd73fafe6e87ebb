/*
 * Asset holding bumper tuning: impulse, a 0 to 1 velocity scale, random angle range, physics
 * material and harm flag.
 */
using UnityEngine;

public class BumperData : ScriptableObject
{
	public float impulse = 50.0f;
    [Range(0,1)] public float velocityScale = 1;
	public float randomAngleRange;

	public PhysicsMaterial2D BumperMaterial;
    public bool DoHarm = false;
}
