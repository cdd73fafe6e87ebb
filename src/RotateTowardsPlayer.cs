/*
 * Turns the Rigidbody2D each physics step toward the main player, smoothing with SmoothDampAngle;
 * no turning happens until a target angle has first been found.
 */
using UnityEngine;

public class RotateTowardsPlayer : MonoBehaviour {

    #region Unity Messages

    void FixedUpdate() {
        var mainPlayer = Singleton<GameController>.Instance.PlayerStateManager.MainPlayer;
        if (mainPlayer != null) {
            var diff = mainPlayer.Position - transform.position;
            // Inside ignoreDist the previous target is kept; otherwise a player straight to the
            // right gives 270 and one straight above gives 360.
            if (diff.magnitude > ignoreDist) {
                // + 270 offsets the sprite rotation which is facing downward at 0 deg.
                LastTarget = 270 + Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            }
        }

        // Without a Rigidbody2D nothing moves.
        var r = transform.GetComponent<Rigidbody2D>();
        if (r && LastTarget != null) {
            var angle = Mathf.SmoothDampAngle(r.rotation, (float)LastTarget, ref AngularVelocity, SmoothTime);
            PhysicsUtility.MoveRigidBody2D(r, new PhysicsUtility.MoveRigidBody2DInfo(transform.position, angle, 360f, Time.deltaTime));
        }
    }
    #endregion

    public float ignoreDist;

    private float? LastTarget;
    private float AngularVelocity;
    public float SmoothTime = 0.25f;

}
