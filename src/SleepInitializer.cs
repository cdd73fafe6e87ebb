/*
 * Runs a callback once a component has both awoken and been deserialized, in either order; a
 * component that needs no deserialization completes on awake alone.
 */
using UnityEngine;

public class SleepInitializer {
    public bool IsInitialized {
        get { return ComponentIsAwake && ComponentIsDeserialized; }
    }

    
    public void OnComponentAwake(bool needsDeserialization, System.Action onInitialized) {
        if(!ComponentIsAwake) {
            ComponentIsAwake = true;
            if(!needsDeserialization) {
                ComponentIsDeserialized = true;
            }

            // The callback is only stored here, so if deserialization is reported first, that call
            // just sets its flag and the callback fires on this call instead.
            OnInitialized = onInitialized;

            TryComplete();
        }

    }

    public void OnComponentDeserialized() {
        if(!ComponentIsDeserialized) {
            ComponentIsDeserialized = true;
            TryComplete();
        }
    }

    private void TryComplete() {
        if(ComponentIsAwake && ComponentIsDeserialized) {
            if(OnInitialized != null) {
                OnInitialized();
            }
        }
    }

    private bool ComponentIsAwake;
    private bool ComponentIsDeserialized;
    private System.Action OnInitialized;
}
