/*
 * Makes an edge collider one-way. When a player hits a segment from its pass-through side, the
 * collider turns into a trigger, and it stays one while any player is passing through. The zone
 * handler's events feed the PassingThru set: collisions on the right side add a player, entries
 * while already a trigger add one, and exits remove one. FixedUpdate keeps isTrigger equal to
 * whether the set is non-empty. Invert reverses each segment's point order, which flips the normal
 * and so the side that lets players through.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("FlingPhysics/Pass Thru")]
public class PhysicsPassThru : MonoBehaviour
{
    public bool Invert;
    PhysicsZoneHandler ZoneHandler;
    /// <summary>
    /// Players currently passing through. The collider is a trigger exactly while this set is
    /// non-empty after each UpdateTriggerness.
    /// </summary>
    HashSet<IPlayer> PassingThru = new HashSet<IPlayer>();

    // Use this for initialization
    void Awake()
    {
        ZoneHandler = this.GetOrAddPhysicsZoneHandler();
    }

    void OnEnable()
    {
        ZoneHandler.OnPlayerCollidedWithZone += HandleOnPlayerCollidedWithZone;
        ZoneHandler.OnPlayerEnteredZone += HandleOnPlayerEnteredZone;
        ZoneHandler.OnPlayerExitedZone += HandleOnPlayerExitedZone;
    }

    void OnDisable()
    {
        ZoneHandler.OnPlayerCollidedWithZone -= HandleOnPlayerCollidedWithZone;
        ZoneHandler.OnPlayerEnteredZone -= HandleOnPlayerEnteredZone;
        ZoneHandler.OnPlayerExitedZone -= HandleOnPlayerExitedZone;
    }

    void Start()
    {
        UpdateTriggerness();
    }

    void HandleOnPlayerExitedZone(PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
    {
        PassingThru.Remove(info.Player);
    }

    void HandleOnPlayerEnteredZone(PhysicsZoneHandler handler, PhysicsZoneHandlerEventInfo info)
    {
        // While the collider is already a trigger, a newly entering player is also tracked, so the
        // trigger lasts until that player leaves too.
        if (collider2D.isTrigger)
        {
            PassingThru.Add(info.Player);
        }
    }

    void FixedUpdate()
    {
        UpdateTriggerness();
    }

    void HandleOnPlayerCollidedWithZone(PhysicsZoneHandler handler, PhysicsZoneCollisionEventInfo info)
    {
        // Get the normal of the closest edge on the edge collider
        EdgeCollider2D edge = collider2D as EdgeCollider2D;
        // For colliders other than an edge collider, collisions are ignored.
        if (edge != null)
        {
            float minDistance = float.MaxValue;
            int minDistanceEdge = 0;

            // Finds the segment closest to the averaged contact point. If distances tie, the
            // earlier segment wins because the comparison is strict.
            for (int i = 0; i < edge.edgeCount; i++)
            {
                // The edge collider returns points relative to its position, not transform, need to fix that
                Vector3[] line = getLineSegment(i);
                float distance = DistancePointLine(info.ContactLocation, line[0], line[1]);

                if (distance < minDistance)
                {
                    minDistance = distance;
                    minDistanceEdge = i;
                }
            }
            
            Vector2 normal = GetNormal(minDistanceEdge);
            Vector2 normalReversed = info.PlayerNormal * -1;

            // Under 90 degrees means the reversed contact normal points to the same side as the
            // segment normal, which counts as approaching from the pass-through side.
            float angle = Vector2.Angle(normal, normalReversed);
            if (angle < 90)
            {
                info.Player.gameObject.rigidbody2D.velocity = info.RelativeVelocity * -1;
                PassingThru.Add(info.Player);

                // Switches to a trigger at once instead of waiting for the next FixedUpdate.
                UpdateTriggerness();
            }
        }
    }

    void UpdateTriggerness()
    {
        bool shouldBeTrigger = PassingThru.Count > 0;

        // Writes isTrigger only when it has to change.
        if (collider2D.isTrigger != shouldBeTrigger)
        {
            collider2D.isTrigger = shouldBeTrigger;
        }
    }

    Vector2 GetNormal(int edge)
    {
        // Get the normal of the closest edge on the edge collider
        Vector3[] line = getLineSegment(edge);
        // Turns the segment direction 90 degrees counterclockwise about z. For example, a segment
        // from (0,0) to (1,0) gives the normal (0,1).
        return (Quaternion.Euler(0, 0, 90) * (line[1] - line[0])).normalized;
    }

    Vector3[] getLineSegment(int edge)
    {
        // The cast throws unless the collider is an EdgeCollider2D. Callers check this before
        // calling.
        EdgeCollider2D edge2d = (EdgeCollider2D)collider2D;

        // Uses points edge and edge+1, so edge must be below edgeCount. The local points are
        // mapped to world space through the transform.
        Vector3[] line = new Vector3[2]
        {
            transform.localToWorldMatrix.MultiplyPoint(edge2d.points[edge]),
            transform.localToWorldMatrix.MultiplyPoint(edge2d.points[edge + 1])
        };

        // Flattens both ends onto this object's z, so distances and normals are measured in the
        // collider's plane.
        line[0].z = transform.position.z;
        line[1].z = transform.position.z;

        if (Invert)
        {
            System.Array.Reverse(line);
        }

        return line;
    }

    // Show me where the edge is
    void OnDrawGizmosSelected()
    {
        // Get the normal of the closest edge on the edge collider
        EdgeCollider2D edge = collider2D as EdgeCollider2D;
        if (edge != null)
        {
            for (int i = 0; i < edge.edgeCount; i++)
            {
                Vector3[] line = getLineSegment(i);
                
                // Draws each segment's reversed normal from its midpoint.
                Gizmos.DrawRay(Vector3.Lerp(line[0], line[1], 0.5f), GetNormal(i) * -1);
            }
        }
    }

    public static float DistancePointLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
    {
        // Distance from the point to the nearest point on the clamped segment.
        return Vector3.Magnitude(ProjectPointLine(point, lineStart, lineEnd) - point);
    }

    /// <summary>
    /// Projects the point onto the segment and clamps the result to the segment's ends. Example:
    /// the point (2,1) on the segment (0,0)-(1,0) gives a dot product of 2, clamped to 1, so (1,0)
    /// is returned and the distance is 1.
    /// </summary>
    public static Vector3 ProjectPointLine(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
    {
        Vector3 rhs = point - lineStart;
        Vector3 segment = lineEnd - lineStart;
        float magnitude = segment.magnitude;
        Vector3 lhs = segment;
        // A segment of length 1e-06 or less is left unnormalised. The clamp then keeps the result
        // at or next to lineStart.
        if (magnitude > 1E-06f)
        {
            lhs = lhs / magnitude;
        }
        float distanceAlong = Mathf.Clamp(Vector3.Dot(lhs, rhs), 0f, magnitude);
        return lineStart + lhs * distanceAlong;
    }
}
