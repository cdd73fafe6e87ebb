/*
 * Keeps a boolean on for Timer seconds after each positive action from the listened dispatchers. A
 * positive batch resets the countdown to Timer, and Update counts it down by scaled or undilated
 * frame time. Both paths then set the boolean dispatcher to whether any time remains. The
 * dispatcher is the serialized one or one added to this GameObject on first access.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Action Components/Timed Boolean On Action")]
public class TimedBooleanOnAction : MonoBehaviour {

    public float RemainingTimer { get { return TimeRemaining; } }

    public float Timer;

    public bool IgnoreTimeDilation;

    [IUnifiedContainer]
    [SerializeField]
    List<IActionDispatcherContainer> ListenTo;

    [SerializeField]
    BooleanDispatcher BooleanDispatcherOverride;
    public BooleanDispatcher BooleanDispatcher {
        get {
            if (BooleanDispatcherOverride == null)
                BooleanDispatcherOverride = gameObject.AddComponent<BooleanDispatcher>();
            return BooleanDispatcherOverride;
        }
    }

    ActionConsumer Consumer;

    float TimeRemaining;

    void Awake() {
        // The consumer is added as a component and registered below with every listened dispatcher
        // that has a Result.
        Consumer = gameObject.AddComponent<ActionConsumer>();

        // A missing list is tolerated, but then nothing is listened to.
        if (ListenTo != null) {
            foreach (var d in ListenTo) {
                if (d.Result != null)
                    d.Result.AddActionConsumer(Consumer);
            }
        }
    }


    void OnEnable() {
        Consumer.OnPendingActionsDelegate = HandleActions;
    }

    void OnDisable() {
        Consumer.OnPendingActionsDelegate = null;
    }

    void HandleActions() {
        if (Consumer.ConsumePositiveActions() > 0) {
            // A new trigger restarts from the full Timer instead of adding to it: with Timer 3 and
            // 1 second left, it goes back to 3.
            TimeRemaining = Timer;
        }
        UpdateActiveness();
    }

    void Update() {
        // Clamped at zero so that the exact test in UpdateActiveness is met: 0.01 left minus a
        // 0.02 frame gives 0.
        TimeRemaining = Mathf.Max(0f, TimeRemaining - (IgnoreTimeDilation ? TimeUtility.UndilatedDeltaTime : Time.deltaTime));
        UpdateActiveness();
    }

    void UpdateActiveness() {
        // With Timer 0, a positive action leaves the boolean off.
        if (TimeRemaining == 0f) {
            BooleanDispatcher.SetEnabled(this, false);
        }
        else {
            BooleanDispatcher.SetEnabled(this, true);
        }
    }

}
