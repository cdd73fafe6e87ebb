/*
 * Base for components that turn a subclass condition into a boolean dispatcher state, in one of
 * three modes. AlreadyUnlocked sets the state to the condition at each check. FreshlyUnlocked
 * polls each frame and turns on only if the condition was false when the check began.
 * EachTimeActive always polls until the condition holds, then turns on. Checks run in Start and
 * again on every later OnEnable.
 */
using UnityEngine;
using System.Collections;

public enum FlagDispatcherMode {
    AlreadyUnlocked, FreshlyUnlocked, EachTimeActive
}

public abstract class StateDispatcherBase : MonoBehaviour, IDispatcher<ActionConsumer>, IActionDispatcher, IBooleanDispatcher {

    /// <summary>
    /// Stays false until Start, so the OnEnable that precedes the first Start does not check before
    /// subclasses have finished their setup.
    /// </summary>
    bool firstDispatch;

    [SerializeField]
    public FlagDispatcherMode DispatchMode;

    protected abstract bool CheckUnlocked();
    BooleanDispatcherLogic Logic = new BooleanDispatcherLogic();

    #region IDispatcherWritable implementation

    public void AddBooleanConsumer(BooleanConsumer c) {
        Logic.AddBooleanConsumer(c);
    }

    public void RemoveBooleanConsumer(BooleanConsumer c) {
        Logic.RemoveBooleanConsumer(c);
    }

    public void AddActionConsumer(ActionConsumer c) {
        Logic.AddActionConsumer(c);
    }

    public void RemoveActionConsumer(ActionConsumer c) {
        Logic.RemoveActionConsumer(c);
    }
    #endregion

    #region BooleanDispatcher implementation


    public bool IsEnabled {
        get {
            return Logic.IsEnabled;
        }
    }

    #endregion

    #region IActionDispatcher implementation

    public ActionDispatcherState CurrentState {
        get {
            return Logic.CurrentState;
        }
    }

    #endregion

    void OnEnable() {
        if (firstDispatch) {
            UpdateLogic();
        }
    }

    /// <summary>
    /// Subclasses override this to resolve their dependencies and then call base.Start, which runs
    /// the first check.
    /// </summary>
    protected virtual void Start() {
        firstDispatch = true;
        UpdateLogic();
    }

    /// <summary>
    /// In FreshlyUnlocked, a condition that is already true leaves the state untouched, so it stays
    /// off. Only AlreadyUnlocked can set the state back to false.
    /// </summary>
    protected void UpdateLogic() {
        if (DispatchMode == FlagDispatcherMode.AlreadyUnlocked)
            Logic.SetEnabled(this, this, CheckUnlocked());
        else if (DispatchMode == FlagDispatcherMode.FreshlyUnlocked && !CheckUnlocked())
            this.RescheduleCoroutine("StateCoroutine");
        else if (DispatchMode == FlagDispatcherMode.EachTimeActive)
            this.RescheduleCoroutine("StateCoroutine");
    }

    /// <summary>
    /// Checks once per frame and only ever switches the state on.
    /// </summary>
    IEnumerator StateCoroutine() {
        while (!CheckUnlocked()) {
            yield return null;
        }

        Logic.SetEnabled(this, this, true);
    }
}
