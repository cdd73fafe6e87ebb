/*
 * Raises OnBeginDragListener on every value change of a ScrollRect, not only at the start of a
 * drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DragListener : MonoBehaviour {

    public ScrollRect ScrollRectOverride;

    public UnityEvent OnBeginDragListener;

	// Use this for initialization
	void Awake () 
    {
        // With no ScrollRect assigned, the nearest one in the parents is used.
        if (ScrollRectOverride == null)
        {
            ScrollRectOverride = GetComponentInParent<ScrollRect>();
        }
	}

    void OnEnable()
    {
        if (ScrollRectOverride != null)
        {
            // The listener is added on enable and removed on disable, so disabled objects get no
            // callbacks.
            ScrollRectOverride.onValueChanged.AddListener(Scrolled);
        }
    }

    void OnDisable()
    {
        if (ScrollRectOverride != null)
        {
            ScrollRectOverride.onValueChanged.RemoveListener(Scrolled);
        }
    }

    void Scrolled(Vector2 scrolled)
    {
        OnBeginDragListener.Invoke();
    }
}
