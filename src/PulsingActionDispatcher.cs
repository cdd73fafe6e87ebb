/*
 * Fires an action again and again at random intervals. Each cycle draws a target between
 * MinDuration and MaxDuration, with MaxDuration raised to MinDuration if it is lower. Frame time
 * is added up, and the action is dispatched once the total reaches the target, which starts a new
 * cycle.
 */
using UnityEngine;

public class PulsingActionDispatcher : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher {

    float Elapsed;

    /// <summary>
    /// Null means a new interval is drawn on the next Update.
    /// </summary>
    float? Target;

    public float MinDuration = 1f;
    public float MaxDuration = 1f;

    ActionDispatcherLogic Logic = new ActionDispatcherLogic();

    /// <summary>
    /// Disabling resets the progress but keeps the drawn Target, so the same interval restarts from
    /// zero.
    /// </summary>
    void OnDisable() {
        Elapsed = 0f;
    }

    void Update() {
        // With MinDuration 2 and MaxDuration 1 the draw is Range(2, 2), so every pulse waits
        // exactly 2 seconds.
        if (!Target.HasValue)
            Target = UnityEngine.Random.Range(MinDuration, Mathf.Max(MinDuration, MaxDuration));

        // Checked before this frame's time is added, so the pulse fires on the frame after the
        // total reaches the target, and that frame's time is not counted.
        if (Elapsed >= Target.Value) {
            Logic.Dispatch(this, this);
            Elapsed = 0f;
            Target = null;
        }
        else {
            Elapsed += Time.deltaTime;
        }
    }

    #region IActionDispatcher implementation

    public void AddActionConsumer(ActionConsumer c) {
        Logic.AddActionConsumer(c);
    }

    public void RemoveActionConsumer(ActionConsumer c) {
        Logic.RemoveActionConsumer(c);
    }

    public ActionDispatcherState CurrentState {
        get {
            return Logic.CurrentState;
        }
    }
    #endregion

}
