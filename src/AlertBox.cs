/*
 * Shows a modal alert built from the AlertBox prefab and reports which button was pressed through
 * a promise of that button's index. Alert instantiates the prefab, sets the texts and adds the
 * cancel button first, then the other buttons. Each button's click resolves the shared Deferred
 * with its position in Buttons. Start injects dependencies and pushes the box onto the modal
 * stack. When the promise settles, by a click or by the rejection in OnDestroy, the instance is
 * destroyed immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using ModestTree.Zenject;
using System.Collections.Generic;

public class AlertBox : MonoBehaviour
{
    [Inject]
    public ModalStack ModalStack
    {
        get;
        private set;
    }

    public string Message
    {
        get
        {
            return MessageText.text;
        }
        set
        {
            MessageText.text = value;
        }
    }

    public string Title
    {
        get
        {
            return TitleText.text;
        }
        set
        {
            TitleText.text = value;
        }
    }

    [SerializeField]
    private Text TitleText;

    [SerializeField]
    private Text MessageText;

    [SerializeField]
    private GameObject ExtraButtonContainer;

    [SerializeField]
    private GameObject CancelButtonContainer;

    List<GameObject> Buttons = new List<GameObject>();

    /// <summary>
    /// Settles at most once, because ResolveWithClickedButton and OnDestroy both check IsPending
    /// first, so a later click or destruction leaves the first outcome in place.
    /// </summary>
    com.cyvetro.Promise.Deferred<int> Deferred = new com.cyvetro.Promise.Deferred<int>();
    
    public static com.cyvetro.Promise.IPromise<int> Alert(string title, string message, string cancelButtonTitle, params string[] otherButtonTitles)
    {
        var prefabAsset = Resources.Load("Prefabs/AlertBox");
        var instance = (GameObject)Object.Instantiate(prefabAsset);

        var script = instance.GetComponent<AlertBox>();
        script.Message = message;
        script.Title = title;

        // With a null cancel title the first extra button takes index 0 and the cancel slot, so
        // result indexes count from whichever button was added first.
        if (cancelButtonTitle != null)
        {
            script.AddButton(cancelButtonTitle);
        }

        foreach (var otherTitle in otherButtonTitles)
        {
            script.AddButton(otherTitle);
        }

        script.Promise.Always(() =>
        {
            if (instance)
            {
                Object.DestroyImmediate(instance);
            }
        });

        return script.Promise;
    }

    void Start()
    {
        this.SuperInject();
        ModalStack.PushModal(this.gameObject, (int)ModalCategories.Alert);
    }

    void OnDestroy()
    {
        // Destroying the box before any click rejects the promise, so callers waiting on it are
        // not left pending.
        if(Deferred.IsPending())
        {
            Deferred.Reject(new System.Exception("canceled"));
        }
    }

    public void AddButton(string text)
    {
        var prefabAsset = Resources.Load("Prefabs/AlertBoxButton");
        var instance = (GameObject)Object.Instantiate(prefabAsset);

        var textComponent = instance.GetComponentInChildren<Text>();
        textComponent.text = text;

        var button = instance.GetComponentInChildren<Button>();

        // Read before the Add below, so the first button resolves with 0, the second with 1, and
        // so on.
        int resolveWith = Buttons.Count;
        button.onClick.AddListener(() => {
            ResolveWithClickedButton(resolveWith);
        });

        Buttons.Add(instance);

        // Every button is re-parented on each add. Index 0 goes to the cancel container, and when
        // exactly two buttons exist both go there; with three or more, indexes 1 and up go to the
        // extra container. For example, adding a third button moves button 1 from the cancel
        // container to the extra container.
        for (int i = 0; i < Buttons.Count; i++)
        {
            if (i == 0 || Buttons.Count == 2)
            {
                Buttons[i].transform.SetParent(CancelButtonContainer.transform, false);
            }
            else
            {
                Buttons[i].transform.SetParent(ExtraButtonContainer.transform, false);
            }

          // Moving each button to the end in list order keeps each container's children ordered by
          // index.
          Buttons[i].transform.SetAsLastSibling();
        }
    }

    public void ResolveWithClickedButton(int result)
    {
        if (Deferred.IsPending())
        {
            Deferred.Resolve(result);
        }
    }

    public com.cyvetro.Promise.IPromise<int> Promise
    {
        get
        {
            return Deferred;
        }
    }
}
