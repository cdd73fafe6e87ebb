using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class ModalControl
{
    /// <summary>
    /// Shows a yes/no modal on the ModalStack and runs until it is answered. The modal is
    /// prefabOverride's copy when given, else a plain object; either holds the title in a Text on
    /// its root and two Buttons with a Text each, accept first. Destroying the modal answers no.
    /// onResult is called before the coroutine ends, and the modal is destroyed.
    /// </summary>
    public static IEnumerator CreateModal(string title, string acceptLabel, string cancelLabel, Action<bool> onResult, GameObject prefabOverride)
    {
        GameObject modal;
        if (prefabOverride != null)
        {
            modal = (GameObject)UnityEngine.Object.Instantiate(prefabOverride);
        }
        else
        {
            modal = new GameObject("Modal", typeof(Text));
            for (int i = 0; i < 2; i++)
            {
                var button = new GameObject("Button", typeof(Button));
                new GameObject("Text", typeof(Text)).transform.SetParent(button.transform, false);
                button.transform.SetParent(modal.transform, false);
            }
        }

        bool? answer = null;
        modal.GetComponent<Text>().text = title;
        var buttons = modal.GetComponentsInChildren<Button>();
        buttons[0].GetComponentInChildren<Text>().text = acceptLabel;
        buttons[0].onClick.AddListener(() => answer = true);
        buttons[1].GetComponentInChildren<Text>().text = cancelLabel;
        buttons[1].onClick.AddListener(() => answer = false);

        Singleton<ModalStack>.Instance.PushModal(modal, (int)ModalCategories.Alert);

        while (answer == null && modal != null)
        {
            yield return null;
        }

        if (modal != null)
        {
            UnityEngine.Object.Destroy(modal);
        }
        onResult(answer == true);
    }
}
