/*
 * Shows a modal offering the golden ticket and reports the outcome through a promise. CreateMenu
 * instantiates the prefab, writes the price through Init, pushes the object onto the modal stack
 * and returns the promise. TryPurchase and Close share the BeganResult flag, so only the first of
 * them settles the promise. The purchase coroutine waits on the purchase manager, unlocks the
 * ticket on the current profile if it succeeds, and resolves or rejects. However the promise is
 * settled, the handler registered in Awake destroys the menu object.
 */
using System;
using System.Collections;
using ModestTree.Zenject;
using UnityEngine;

public class BuyGoldenTicketMenu : MonoBehaviour
{
    /// <summary>
    /// Set by the first of TryPurchase or Close; later calls do nothing, so the promise is settled
    /// once.
    /// </summary>
    bool BeganResult = false;

    public LocalizedStringSource GoldTicketPrice;

    private com.cyvetro.Promise.Deferred Result = new com.cyvetro.Promise.Deferred();

    [Inject]
    public IPinballPurchaseManager PurchaseManager { get; private set; }

    public static com.cyvetro.Promise.IPromise CreateMenu(PurchaseableInfo goldenTicketInfo, ModalStack stack, GameObject prefab)
    {
        GameObject buyMenu = (GameObject)Instantiate(prefab);

        BuyGoldenTicketMenu buyMenuComponent = buyMenu.GetComponentInChildren<BuyGoldenTicketMenu>();

        buyMenuComponent.Init(goldenTicketInfo);

        stack.PushModal(buyMenu, ModalStackScope.SCREEN);

        return buyMenuComponent.Promise;
    }

    public com.cyvetro.Promise.IPromise Promise
    {
        get
        {
            return Result;
        }
    }

    void Awake()
    {
        // Whether the promise is resolved or rejected, the whole menu object is destroyed here.
        Result.Always(() => Destroy(gameObject));

        // Blanks the price text until Init writes the real price.
        this.GetOrAddComponentReference<LocalizedStringSource>( ref GoldTicketPrice ).String = string.Empty;
    }

    void Start()
    {
        this.SuperInject();
    }

    void Init(PurchaseableInfo info)
    {
        GoldTicketPrice.String = info.Price;
    }

    public void TryPurchase()
    {
        if (!BeganResult)
        {
            BeganResult = true;

            StartCoroutine(PurchaseCoroutine());
        }
    }

    public void Close()
    {
        if (!BeganResult)
        {
            BeganResult = true;

            Result.Reject(new PurchaseCancelledException());
        }
    }

    IEnumerator PurchaseCoroutine()
    {
        Exception error = null;

        // The loading handle is held for as long as the purchase promise is pending.
        var handle = Singleton<LoadingInputManager>.Instance.CreateLoadingHandle();

        var promise = PurchaseManager.TryPurchaseGoldenTicket();

        // Polls once per frame until the purchase promise leaves the pending state.
        while (promise.IsPending())
        {
            yield return null;
        }

        // Released before branching, so both success and failure free the loading handle.
        handle.DestroyHandle();

        if (promise.IsResolved())
        {
            // The profile is unlocked before Resolve, so anything waiting on the promise sees the
            // ticket already owned.
            PlayerProfileManager.Instance.Current.UnlockGoldenTicket();
            Debug.Log("Purchase of Golden Ticket successful");

            Result.Resolve();
            yield break;
        }
        else
        {
            error = promise.Error;
        }
        Debug.Log("Purchase of Golden Ticket failed: " + error.Message);
        
        Result.Reject(error);
    }
}

/// <summary>
/// Gives the base attribute the asset path of the golden ticket menu prefab.
/// </summary>
public class GoldTicketMenuPrefabInjectionAttribute : InjectPrefabOnPostProcessAttribute
{
    public GoldTicketMenuPrefabInjectionAttribute()
        : base("Assets/Can/Prefabs/UI/IAP/BuyGoldenTicketMenu.prefab")
    {
    }
}
