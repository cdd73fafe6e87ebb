using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds already localized text and shows it on the Text of its object, where there is one.
/// </summary>
public class LocalizedStringSource : MonoBehaviour, ILocalizedStringSource
{
    private string text = string.Empty;

    public string String
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
            var label = GetComponent<Text>();
            if (label != null)
            {
                label.text = value;
            }
        }
    }
}
