/*
 * When enabled, hides the partner object and, if one is set, a second object. On disable it
 * reactivates only the second object, and only while the partner is still inactive.
 */
using System;

using UnityEngine;

public class DisablePartnerMenu : MonoBehaviour
{
    public GameObject Partner;
    public GameObject DisablePartner;

    private void OnEnable()
    {
        if (this.Partner == null)
            return;
        if (this.DisablePartner != null)
            this.DisablePartner.SetActive(false);
        this.Partner.SetActive(false);
    }

    private void OnDisable()
    {
        if (this.Partner == null || this.DisablePartner == null || this.Partner.activeSelf)
            return;
        this.DisablePartner.SetActive(true);
    }
}
