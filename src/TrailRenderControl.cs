/*
 * Scales a spline trail's maximum distance with the owning player's speed and eases the change
 * through a spring damper set from a camera dimension.
 */
using UnityEngine;

public class TrailRenderControl : MonoBehaviour 
{
    CurvySplineTrail Trail;

    IPlayer Player;

    public AnimationCurve MagRelation;

    public float MaxMagnitude = 100; 

    NumberSpringDamper Damp;

    [SerializeField]
    CameraConfigDimension Smoothing;

	void Start ()
    {
        var artRoot = GetComponentInParent<PlayerArtRoot>();
        if (artRoot != null)
        {
            Player = artRoot.PlayerParent;
        }
        Damp = new NumberSpringDamper();
        Damp.SetFromCameraDimension(Smoothing);
        Trail = GetComponent<CurvySplineTrail>();
    }

    void Update()
    {
        if (Player != null && Trail != null)
        {
            // Speed is divided by MaxMagnitude, mapped through MagRelation and scaled by the
            // trail's longest recorded length; for example, a speed of 50 with MaxMagnitude 100
            // reads the curve at 0.5.
            Damp.Target = MagRelation.Evaluate(Player.Velocity.magnitude / MaxMagnitude) * Trail.MaxRecordedLength;
            Damp.Update(Time.deltaTime);
            Trail.MaxDistance = Damp.Current;
        }
    }
}
