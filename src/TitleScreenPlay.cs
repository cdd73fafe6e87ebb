/*
 * Click invokes one of two inspector-assigned events, chosen by whether the current player profile
 * has seen the intro.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TitleScreenPlay : MonoBehaviour
{
    public UnityEvent ClickedWhenIntroComplete;

    public UnityEvent ClickedWhenIntroIncomplete;

    public void Click()
    {
        if (PlayerProfileManager.Instance.Current.HasSeenIntro)
        {
            ClickedWhenIntroComplete.Invoke();
        }
        else
        {
            ClickedWhenIntroIncomplete.Invoke();
        }
    }
}
