/*
 * Sets up a photo booth when a capture event arrives and tears it down when capture is disabled.
 * One frame after the event, it makes sure a CameraCanvas exists and places photo art for the
 * other character classes at the PlayerOne and PlayerTwo positions. Update destroys the canvas it
 * made and the spawned art whenever the ListenTo dispatcher is not enabled. When ScreenshotManager
 * reports a saved screenshot, OnCapture is dispatched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ModestTree.Zenject;

public class CreateScreenCapture : MonoBehaviour
{
    [SerializeField, IUnifiedContainer]
    IBooleanDispatcherContainer ListenTo; // detects a capture event called from anywhere

    BooleanConsumer Consumer;

    GameObject canvas;

    public GameObject PlayerOne;
    public GameObject PlayerTwo;

    [SerializeField]
    ActionDispatcher OnCaptureDispatcher;

    /// <summary>
    /// If no dispatcher was assigned in the inspector, one is added on first use.
    /// </summary>
    public ActionDispatcher OnCapture
    {
        get
        {
            if (OnCaptureDispatcher == null)
            {
                OnCaptureDispatcher = gameObject.AddComponent<ActionDispatcher>();
            }

            return OnCaptureDispatcher;
        }
    }

    /// <summary>
    /// Art spawned by ScheduleTrigger, kept so Update can destroy it.
    /// </summary>
    List<GameObject> OtherPlayers = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so the static event does not keep a
        // destroyed component.
        ScreenshotManager.ScreenshotFinishedSaving += ScreenshotSaved;       
    }

    void OnDestroy()
    {
        ScreenshotManager.ScreenshotFinishedSaving -= ScreenshotSaved;
    }

    void Awake()
    {
        // The single container is put in a list so the list-based consumer helper can be used.
        var containers = new List<IBooleanDispatcherContainer>(1) { ListenTo };

        Consumer = this.AddConsumerListeningToAll(containers);
    }

    void OnEnable()
    {
        // Pending actions are handled only while the component is enabled.
        Consumer.OnHasPendingActions = ConsumeActions;
    }

    void OnDisable()
    {
        Consumer.OnHasPendingActions = null;
    }

    void ConsumeActions()
    {
        Consumer.ConsumeActions();
        this.RescheduleCoroutine("ScheduleTrigger");
    }

    IEnumerator ScheduleTrigger()
    {
        // delay create screen capture one frame to hide power indicator 
        // (hide UI one frame in the front, back layers are covers)
        yield return null;

        // canvas is set only when this script creates the canvas; one found by name is never
        // destroyed here.
        if (GameObject.Find("CameraCanvas") == null)
        {
            canvas = Instantiate(Resources.Load("Prefabs/CameraCanvas")) as GameObject;
        }

        int i = 0;   

        // The first other class goes to PlayerOne and every later one to PlayerTwo: with four
        // classes, one current, one art goes to PlayerOne and two to PlayerTwo.
        foreach (var c in GameVarDatabase.AllCharacterClasses())
        {
            if(c.ID != Singleton<GameController>.Instance.PlayerStateManager.CurrentClass.ID)
            {
                GameObject art;

                if (i == 0)
                {
                    art = c.TryInstantiatePhotoBoothArt(PlayerOne.transform.position, PlayerOne.transform.rotation);
                }
                else
                {
                    art = c.TryInstantiatePhotoBoothArt(PlayerTwo.transform.position, PlayerTwo.transform.rotation);
                }

                i++;

                OtherPlayers.Add(art);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so turning capture off cleans up on the next Update.
        if (!ListenTo.Result.IsEnabled)
        {
            // release camera canvas when photo capture is disabled
            if (canvas != null)
            {
                Destroy(canvas);
                canvas = null;
            }

            // destroy other players when photo capture is disabled
            if (OtherPlayers.Count > 0)
            {
                foreach(GameObject go in OtherPlayers)
                {
                    Destroy(go);
                }
            }

            // The list is cleared after destroying its objects, so the art is not destroyed again.
            OtherPlayers.Clear();
        }
    }

    void ScreenshotSaved(string path)
    {
        // Dispatches OnCapture after logging the saved path.
        Debug.Log("screenshot finished saving to " + path);

        OnCapture.Dispatch(this);
    }
}
