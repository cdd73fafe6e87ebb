/*
 * Each physics step, moves the rigidbody toward its starting local pose shifted by
 * TranslationOffset and turned by RotationOffset. The target pose passes through the parent's
 * world matrix, and the resulting world position and z angle go to PhysicsUtility.MoveRigidBody2D
 * along with TeleportAboveVelocity and the step time.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PhysicsRigidBodyMover : MonoBehaviour
{
    public Vector2 TranslationOffset = new Vector2();
    public float RotationOffset = 0;
    public float TeleportAboveVelocity = 50;

    private Vector3 InitialPosition;
    private Quaternion InitialLocalAngle;
    private Rigidbody2D Body;

    // Use this for initialization
    void Start()
    {
        Body = GetComponent<Rigidbody2D>();
        // The pose is captured once in Start, so the offsets are always measured from the pose the
        // object started with.
        InitialPosition = transform.localPosition;
        InitialLocalAngle = transform.localRotation;
        transform.position = transform.position;
    }

    void FixedUpdate()
    {
        Matrix4x4 parentMatrix = Matrix4x4.identity;
        if (transform.parent != null) {
            parentMatrix = transform.parent.localToWorldMatrix;
        }
        Matrix4x4 localMatrix = Matrix4x4.TRS (
            InitialPosition + (Vector3)TranslationOffset,
            InitialLocalAngle * Quaternion.Euler (0, 0, RotationOffset),
            Vector3.one
        );
        Matrix4x4 mat = parentMatrix * localMatrix;
        // Mapping the origin through the combined matrix gives the target world position.
        Vector3 position = mat.MultiplyPoint3x4(Vector3.zero);
        float angle = mat.QuaternionFromMatrix().eulerAngles.z;
        PhysicsUtility.MoveRigidBody2D(Body, new PhysicsUtility.MoveRigidBody2DInfo(position, angle, TeleportAboveVelocity, Time.deltaTime));
    }
}
