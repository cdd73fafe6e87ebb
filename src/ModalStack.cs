using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The modals on screen, last pushed on top, each with its category (ModalCategories or
/// ModalStackScope). Modals destroy themselves, and a destroyed modal leaves the stack.
/// </summary>
public class ModalStack : MonoBehaviour
{
    private List<KeyValuePair<GameObject, int>> Modals = new List<KeyValuePair<GameObject, int>>();

    public void PushModal(GameObject modal, int category)
    {
        Modals.RemoveAll(o => o.Key == null);
        Modals.Add(new KeyValuePair<GameObject, int>(modal, category));
    }
}
