/*
 * Each frame sets an animator state's time to the fraction of a TimedBooleanOnAction's Timer that
 * has already elapsed.
 */
using UnityEngine;

public class RendererTimedBooleanOnAction : MonoBehaviour {

    public AnimStateHandle State;
    public TimedBooleanOnAction BooleanOnAction;

    void Update() {
        float Elapsed = 0f;

        if (BooleanOnAction != null && BooleanOnAction.Timer > 0f) {
            // With Timer 4 and RemainingTimer 1 this gives 1 - 0.25 = 0.75; with no source, or
            // with Timer 0, it stays 0.
            Elapsed = 1f - Mathf.Min(1f, Mathf.Max(0f, BooleanOnAction.RemainingTimer / BooleanOnAction.Timer));
        }

        State.SetTimeInState(Elapsed);
    }
}
