/*
 * Turns frame-to-frame changes in the combo's TotalPoints into increase and decrease UnityEvents,
 * and passes the controller's OnComboDamaged event on as a UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class ComboListener : MonoBehaviour {

    public UnityEvent OnComboIncrease;
    public UnityEvent OnComboDecrease;

    public UnityEvent OnComboDamaged;

    /// <summary>
    /// Null means no baseline yet, so the next frame only records the points and fires nothing.
    /// </summary>
    ComboController.ComboResult? LastResult = null;
    void Start()
    {
        LastResult = Singleton<GameController>.Instance.ComboController.CurrentResult;
    }

    void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so disabled objects do not get damage
        // events.
        Singleton<GameController>.Instance.ComboController.OnComboDamaged += HandleOnComboDamaged;
    }

    void OnDisable()
    {
        // Goes through PreexistingInstance with a null check, so nothing is unsubscribed when no
        // GameController exists.
        if (Singleton<GameController>.PreexistingInstance != null)
        { 
            Singleton<GameController>.PreexistingInstance.ComboController.OnComboDamaged -= HandleOnComboDamaged;
        }
    }

    void HandleOnComboDamaged(ComboController source, ComboEventArgs current)
    {
        OnComboDamaged.Invoke();
    }

    void Update()
    {
        if (Singleton<GameController>.PreexistingInstance != null)
        {
            var current = Singleton<GameController>.Instance.ComboController.CurrentResult;

            // The first frame with a controller only records a baseline.
            if (!LastResult.HasValue)
            {
                LastResult = current;
                return;
            }
            else
            {
                // Equal totals fire neither event.
                if (current.TotalPoints > LastResult.Value.TotalPoints)
                {
                    OnComboIncrease.Invoke();
                }
                else if (current.TotalPoints < LastResult.Value.TotalPoints)
                {
                    OnComboDecrease.Invoke();
                }

                LastResult = current;
            }
        }
        else
        {
            // reset
            LastResult = null;
        }
    }

}
