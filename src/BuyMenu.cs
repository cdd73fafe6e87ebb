/*
 * Shows a modal for buying a world ticket or the golden ticket and reports which one was bought
 * through a typed promise. CreateBuyMenu instantiates the prefab, fills the texts through
 * LoadMenu, pushes it onto the modal stack and returns Result. Single, All and Close share
 * BeganResult, so only the first button pressed settles Result. Single buys the world ticket in a
 * coroutine and resolves with PurchasedSilverTicket. All closes this menu, opens
 * BuyGoldenTicketMenu and maps that menu's success to PurchasedGoldenTicket. Close rejects with
 * PurchaseCancelledException.
 */
using System;
using System.Collections;
using ModestTree.Zenject;
using UnityEngine;

public class BuyMenu : MonoBehaviour
{
    public GameObject GoldTicketMenuPrefab;

    public LocalizedStringSource WorldTitle;

    public LocalizedStringSource GoldTicketPrice;

    public LocalizedStringSource SilverPrice;

    BuyMenuInfo Info;

    [Inject]
    public IPinballPurchaseManager PurchaseManager { get; private set; }

    [Inject]
    public PinballLocalizationService LocalizationService { get; private set; }

    [Inject]
    public ModalStack Stack { get; private set; }

    com.cyvetro.Promise.Deferred<BuyMenuPurchaseResult> Result;

    bool BeganResult = false;

    public static com.cyvetro.Promise.IPromise<BuyMenuPurchaseResult> CreateBuyMenu(BuyMenuInfo info, ModalStack stack, GameObject buyMenuPrefab)
    {
        GameObject buyMenu = (GameObject)Instantiate(buyMenuPrefab);

        BuyMenu buyMenuComponent = buyMenu.GetComponentInChildren<BuyMenu>();

        buyMenuComponent.LoadMenu(info);

        stack.PushModal(buyMenu, ModalStackScope.SCREEN);

        return buyMenuComponent.Result;
    }

    void Awake()
    {
        // LoadMenu reads LocalizationService right after instantiation, so injection happens in
        // Awake and not in Start.
        this.SuperInject();

        // Created here because CreateBuyMenu returns Result right after instantiating the menu.
        Result = new com.cyvetro.Promise.Deferred<BuyMenuPurchaseResult>();
        
        this.GetOrAddComponentReference<LocalizedStringSource>(ref GoldTicketPrice).String = string.Empty;

        this.GetOrAddComponentReference<LocalizedStringSource>(ref SilverPrice).String = string.Empty;
    }

    void LoadMenu(BuyMenuInfo info)
    {
        // Kept for the purchase paths, which need worldId and GoldenTicketInfo.
        this.Info = info;

        this.GetOrAddComponentReference<LocalizedStringSource>(ref WorldTitle).String = LocalizationService.GetWorldName(info.worldId);

        this.GetOrAddComponentReference<LocalizedStringSource>(ref GoldTicketPrice).String = info.GoldenTicketInfo.Price;

        this.GetOrAddComponentReference<LocalizedStringSource>(ref SilverPrice).String = info.WorldInfo.Price;
    }

    public void Single()
    {
        if (!BeganResult)
        {
            BeganResult = true;

            // Only this path destroys the menu after the promise settles; All and Close destroy it
            // right away.
            Result.Always(() => Destroy(gameObject));

            StartCoroutine(TryPurchase(Result));
        }
    }

    public void All()
    {
        if (!BeganResult)
        {
            BeganResult = true;

            // Unity defers Destroy to the end of the frame, so Info, Stack and Result can still be
            // used on the next line.
            Destroy(gameObject);

            // Result takes the golden ticket menu's outcome: success becomes
            // PurchasedGoldenTicket, and a rejection there rejects Result.
            Result.ResolveOrRejectWith(TryAllPurchase().ThenResolveWith(() => BuyMenuPurchaseResult.PurchasedGoldenTicket));
        }
    }

    public void Close()
    {
        if (!BeganResult)
        {
            BeganResult = true;
            
            Result.Reject(new PurchaseCancelledException());
            
            Destroy(gameObject);
        }
    }

    com.cyvetro.Promise.IPromise TryAllPurchase()
    {        
        // The golden ticket menu goes onto the same injected modal stack.
        return BuyGoldenTicketMenu.CreateMenu(Info.GoldenTicketInfo, Stack, GoldTicketMenuPrefab);
    }

	IEnumerator TryPurchase(com.cyvetro.Promise.Deferred<BuyMenuPurchaseResult> d) 
    {
        Exception error = null;

        // The loading handle is held for as long as the world purchase is pending.
        var handle = Singleton<LoadingInputManager>.Instance.CreateLoadingHandle();

        var promise = PurchaseManager.TryPurchaseWorldTicketWithId(Info.worldId);

        while( promise.IsPending()) 
        {
            yield return null;
        }
        
        // Released before branching, so both outcomes free the loading handle.
        handle.DestroyHandle();
        
        if (promise.IsResolved()) 
        {
            
            // The world is unlocked before d resolves, so listeners see the updated profile.
            PlayerProfileManager.Instance.Current.UnlockWorld(this.Info.worldId);
            Debug.Log("Purchase of World Ticket '" + Info.worldId + "' successful");

            d.Resolve(BuyMenuPurchaseResult.PurchasedSilverTicket);
            yield break;
        }
        else 
        {
            error = promise.Error;
        }

        Debug.Log("Purchase of World Ticket '" + Info.worldId + "' failed:" + promise.Error.Message);
        
        d.Reject(error);
	}
}

public class BuyMenuPrefabInjectionAttribute : InjectPrefabOnPostProcessAttribute
{
    /// <summary>
    /// Gives the base attribute the asset path of the purchase menus prefab.
    /// </summary>
    public BuyMenuPrefabInjectionAttribute() : base("Assets/Can/Prefabs/UI/IAP/PurchaseMenus.prefab") { }
}
