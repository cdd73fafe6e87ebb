/*
 * Deactivates its own GameObject when Clicked is called, hiding it.
 */
using UnityEngine;

public class ButtonOnClick : MonoBehaviour
{
    public void Clicked()
    {
        transform.gameObject.SetActive(false);
    }
}
