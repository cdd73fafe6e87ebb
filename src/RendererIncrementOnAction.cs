/*
 * Smooths an IncrementOnAction's value with a spring damper and shows it in three ways. It sets
 * the time of an animator state, fills optional text with NumDecimalPoints decimals, and scales an
 * animator's speed through ModulateRateCurve.
 */
using UnityEngine;

[AddComponentMenu("Animation/Renderer Increment On Action")]
public class RendererIncrementOnAction : MonoBehaviour 
{
	public AnimStateHandle AnimateState;
	public Animator ModulateRate;
	public IncrementOnAction Increment;
	
	public float ModulateRateScale = 1.0f;
	public AnimationCurve ModulateRateCurve = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);
	
	[SerializeField]
	CameraConfigDimension Smoothing;
	
	NumberSpringDamper T;
	public TextMesh Text;
	public int NumDecimalPoints;
	
	void Start()
	{
		T = new NumberSpringDamper();
		// Smoothing is read only here, so later edits do not apply.
		T.SetFromCameraDimension(Smoothing);
	}
	
	void Update()
	{
		if (Increment != null)
		{
			T.Target = Increment.CurrentValue;
		}
		
		T.Update(Time.deltaTime);
		
		AnimateState.SetTimeInState(T.Current);
		
		if (ModulateRate != null && Increment != null)
		{
			// The raw value is mapped into [0,1] between Minimum and Maximum (clamped) before the
			// curve. With the default flat curve, the speed equals ModulateRateScale.
			ModulateRate.speed = ModulateRateScale * ModulateRateCurve.Evaluate(Mathf.InverseLerp(Increment.Minimum, Increment.Maximum, Increment.CurrentValue));
		}
		
		if (Text != null)
		{
			// The "n" format adds group separators; for example, 1234.5 with one decimal shows as
			// 1,234.5 in an English culture.
			Text.text = T.Current.ToString("n" + NumDecimalPoints);
		}
	}
}
