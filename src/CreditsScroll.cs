/*
 * Drifts its transform upward at speed units per second, pausing while a touch or the left mouse
 * button is held or while the scroll rect moves faster than 10.
 */
using UnityEngine;

public class CreditsScroll : MonoBehaviour {

    public UnityEngine.UI.ScrollRect rect;
    public float speed = 40f;

	void Update () {
        if (Input.touchCount == 0 && !Input.GetMouseButton(0))
        if (rect.velocity.magnitude <= 10)
        {
            Vector3 position = transform.position;
            position.y += speed * Time.deltaTime;
            transform.position = position;
        }
    }
}
