/*
 * Turns a fling into a costume pack purchase flow. Enabling dragging starts a coroutine that looks
 * up the pack, offers an unlock or purchase dialog, and reports the outcome as a fling. The pack
 * comes from CostumePackOverride or, if that is empty at Start, from an ICostumePackSource in the
 * parents. A loading handle is held only while a promise is pending, and is released before
 * dialogs and when dragging is switched off mid-flow.
 */
using System;
using UnityEngine;
using System.Collections;
using com.cyvetro.Promise;
using ModestTree.Zenject;

public class PurchaseCostumePackFlingHandler : MonoBehaviour, IFlingHandler
{
    /// <summary>
    /// Doubles as IsDragging, so the handler reports dragging for as long as dragging is enabled.
    /// </summary>
    private bool canDrag;
    private BooleanHandle handle;
    public ICostumePackSourceContainer CostumePackOverride = new ICostumePackSourceContainer();

    [CostumeBuyModalPrefabInjection]
    public GameObject ModalPrefabOverride;

    public float ImpulseOnRejection = 200.0f;

    [Inject]
    public IPinballPurchaseManager PurchaseManager { get; private set; }

    [Inject]
    public PinballLocalizationService LocalizationService { get; private set; }

    public event FlingEventHandler OnFling;

    /// <summary>
    /// No charge or drag motion exists here: cancel does nothing, the charge is always zero and the
    /// drag position is the object's own.
    /// </summary>
    public void CancelDrag() { }
    public bool IsDragging { get { return canDrag; } }
    public float DraggedChargeAmount { get { return 0.0f; } }
    public Vector2 DraggedPosition { get { return transform.position; } }

    public bool CanDrag
    {
        get
        {
            return canDrag;
        }
        set
        {
            // Only a change of value acts, so setting true twice does not start a second purchase
            // flow.
            if (canDrag != value)
            {
                canDrag = value;
                if (canDrag)
                {
                    if (CostumePackOverride.Result != null && CostumePackOverride.Result.CostumePack != null)
                    {
                        PlayerProfileManager.Instance.Current.SeeCostumePack(CostumePackOverride.Result.CostumePack.ID);
                    }

                    // Started by name so that StopCoroutine with the same name below can end it.
                    StartCoroutine("TryPurchase");
                }
                else
                {
                    StopCoroutine("TryPurchase");
                    // A lookup or purchase still pending leaves its loading handle, released here.
                    if (handle != null)
                    {
                        handle.DestroyHandle();
                        handle = null;
                    }
                }
            }
        }
    }

    void Start()
    {
        // Fills the [Inject] properties; TryPurchase needs PurchaseManager and LocalizationService
        // from here.
        SuperInjector.SuperInject(this);

        if (CostumePackOverride.Result == null)
        {
            CostumePackOverride.Result = this.gameObject.GetGameInterfaceInParents<ICostumePackSource>();
        }
    }

    IEnumerator TryPurchase()
    {
        Exception error = null;

        // With no pack to offer, the coroutine ends without raising OnFling.
        if (CostumePackOverride.Result == null || CostumePackOverride.Result.CostumePack == null) {
            yield break;
        }

        string costumePack = CostumePackOverride.Result.CostumePack.ID;

        var confirm = this.PurchaseManager.InfoForCostumePack(costumePack);
        // The handle is created only if the lookup is still pending, so an immediate answer
        // creates no handle.
        while (confirm.IsPending())
        {
            if (handle == null)
            {
                handle = Singleton<LoadingInputManager>.Instance.CreateLoadingHandle();
            }
            yield return null;
        }
        // Released here so that no handle is held while the player answers the dialog.
        if (handle != null)
        {
            handle.DestroyHandle();
            handle = null;
        }

        // Anything not resolved counts as failure and keeps its Error for the alert below.
        if (confirm.IsResolved()) {
            if (confirm.Result.IsPurchased) {
                string accepted = LocalizationService.GetLocalizedString("UnlockCostumeLabelFormat", LocalizationService.GetCostumePackName(costumePack));
                string acceptMessage = LocalizationService.GetLocalizedString("UnlockAccept");
                string cancelMessage = LocalizationService.GetLocalizedString("UnlockReject");

                bool doAccept = false;
                // Yielding the nested coroutine waits for the modal to close; the callback stores
                // the answer in doAccept.
                yield return StartCoroutine(ModalControl.CreateModal(accepted, acceptMessage, cancelMessage, delegate(bool accept){
                    doAccept = accept;
                }, ModalPrefabOverride));

                if (doAccept) {
                    Debug.Log("Unlocking previously-purchased costume pack '" + costumePack + "'");
                    PlayerProfileManager.Instance.Current.UnlockCostumePack(costumePack);
                }
                else {
                    Debug.Log("Purchase of costume pack '" + costumePack + "' declined by player");
                }
            }
            else
            {
                bool doAccept = false;
                string accepted = LocalizationService.GetLocalizedString("PurchaseCostumeLabelFormat", LocalizationService.GetCostumePackName(costumePack));
                string acceptMessage = LocalizationService.GetLocalizedString("PurchaseCostumeAccept", confirm.Result.Price);
                string cancelMessage = LocalizationService.GetLocalizedString("PurchaseCostumeReject");
                yield return StartCoroutine(ModalControl.CreateModal(accepted, acceptMessage, cancelMessage, delegate(bool accept){
                    doAccept = accept;
                }, ModalPrefabOverride));

                if (doAccept)
                {
                    // Uses the same pending-handle pattern as the lookup; the handle is released
                    // after the branches.
                    var purchase = this.PurchaseManager.TryPurchaseCostumePackWithId(costumePack);
                    while (purchase.IsPending()) {
                        if (handle == null)
                        {
                            handle = Singleton<LoadingInputManager>.Instance.CreateLoadingHandle();
                        }
                        yield return null;
                    }
                    if (purchase.IsResolved()) {
                        PlayerProfileManager.Instance.Current.UnlockCostumePack(costumePack);
                        Debug.Log("Purchase of costume pack '" + costumePack + "' successful");
                    }
                    else {
                        error = purchase.Error;
                        Debug.Log("Purchase of costume pack '" + costumePack + "' failed");
                    }
                }
            }
        }
        else {
            error = confirm.Error;
            Debug.Log("Get info for costume pack '" + costumePack + "' failed");
        }

        if (handle != null)
        {
            handle.DestroyHandle();
            handle = null;
        }

        // Only errors flagged for the user raise an alert, and the flow waits until the alert is
        // no longer pending before flinging.
        if (error != null && error.ShouldAlertUserAboutException()) {
            var alertData = LocalizationService.GetErrorAlertData(error);
            var p = AlertBox.Alert(alertData.title, alertData.message, alertData.cancelMessage);
            while (p.IsPending()) {
                yield return null;
            }
        }

        FlingResult f = new FlingResult();
        // Impulse is 0 when the profile has the pack's purchase recorded; otherwise the handler
        // pushes back with ImpulseOnRejection, 200 by default.
        f.Impulse = PlayerProfileManager.Instance.Current.CheckCostumePackPurchaseRecorded(costumePack) ? 0.0f : ImpulseOnRejection;
        f.ChargeAmount = 0.0f;
        // OnFling is invoked without a null check, so a subscriber must be attached before the
        // flow ends.
        this.OnFling(f);
    }
}
