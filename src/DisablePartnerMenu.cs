using System;

using UnityEngine;

public class DisablePartnerMenu : MonoBehaviour
{
    public GameObject Partner;
    public GameObject DisablePartner;

    private void OnEnable()
    {
        // Nothing happens without a Partner.
        if (!((UnityEngine.Object)this.Partner != (UnityEngine.Object)null))
            return;
        if ((UnityEngine.Object)this.DisablePartner != (UnityEngine.Object)null)
            this.DisablePartner.SetActive(false);
        this.Partner.SetActive(false);
    }

    private void OnDisable()
    {
        // DisablePartner is restored only when both objects are set and Partner is still inactive.
        if (!((UnityEngine.Object)this.Partner != (UnityEngine.Object)null) || !((UnityEngine.Object)this.DisablePartner != (UnityEngine.Object)null) || this.Partner.activeSelf)
            return;
        this.DisablePartner.SetActive(true);
    }
}
