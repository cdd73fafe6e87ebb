/*
 * Lets other code switch on the assigned dispatcher that plays the unlock animation, and does
 * nothing when none is assigned.
 */
using UnityEngine;

public class VisitGiftShopController : MonoBehaviour
{
    public BooleanDispatcher ShouldPlayUnlockAnimation;

    public void PlayUnlockAnimation()
    {
        if (ShouldPlayUnlockAnimation)
        {
            ShouldPlayUnlockAnimation.SetEnabled(this, true);
        }
    }
}
