/*
 * Fling tuning asset holding a charge curve (linear from 0,0 to 1,1 by default), the behaviour
 * once charging completes, and the minimum and maximum impulse.
 */
using UnityEngine;

public class FlingHandlerConfig : ScriptableObject
{
    public enum AfterChargeBehaviour
    {
        ForceFling,
        ForceCancel,
        KeepCharging
    }

	[LimitCurve(0.0f, float.MaxValue, 0.0f, 1.0f)]
	public AnimationCurve ChargeCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AfterChargeBehaviour AfterCharge = AfterChargeBehaviour.KeepCharging;

	public float minFlingImpulse = 80.0f;
	public float maxFlingImpulse = 120.0f;
}
