/*
 * Rotates the object at RotationRate degrees per second while it is visible, setting the angle
 * from the time elapsed since Start rather than adding to it each frame.
 */
using UnityEngine;
using System.Collections;

public class RotateLightning : MonoBehaviour {

    #region Unity Messages

    void Start() {
        startRot = transform.localRotation;
        time = Time.time;
    }


    void OnBecameVisible() {
        this.RescheduleCoroutine("Rotate");
    }

    void OnBecameInvisible() {
        StopCoroutine("Rotate");
    }

    #endregion
    
    #region State

    private IEnumerator Rotate() {


        while (true) {
            // Because the angle is absolute, resuming after being invisible jumps to the angle
            // that steady rotation would give: a z rate of 90 gives start z plus 180 after two
            // seconds.
            var timedif = Time.time - time;
            var startEuler = startRot.eulerAngles;

            transform.localRotation = Quaternion.Euler(
                startEuler.x + RotationRate.x * timedif,
                startEuler.y + RotationRate.y * timedif,
                startEuler.z + RotationRate.z * timedif
                );

            yield return null;
        }
    }

    #endregion

    #region Inspector

    public Vector3 RotationRate;

    #endregion

    Quaternion startRot;
    float time;
}
