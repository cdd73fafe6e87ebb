/*
 * Bumper that bounces players off the zone's collider. On each collision it blends the contact
 * normal toward a point offset by targetPosition from the bumper, weighted by TargetRatioCurve. It
 * adds a random angle spread and may scale the player's velocity before bumping the player with an
 * impulse of BumperInfo.impulse. It may also harm the player, then notifies the OnPlayerHit
 * dispatcher and the OnPlayerHitBumper event. BumperResult carries the player, normal, contact
 * point and impulse to those listeners. Start ensures BumperData exists and puts its material on
 * the collider.
 */
using UnityEngine;
using ModestTree;

[System.Serializable]
public class IBumperEventDispatcherContainer:IUnifiedContainer<IBumperEventDispatcher>
{

}

public class BumperResult:System.EventArgs
{
    public readonly IPlayer Player;
    public readonly Vector2 BumperNormal;
    public readonly Vector2 ContactLocation;
    public readonly Vector2 Impulse;

    public BumperResult(PhysicsZoneCollisionEventInfo collision, Vector2 impulse)
    {
        Player = collision.Player;
        // This is the reverse of the player's contact normal.
        BumperNormal = collision.PlayerNormal * -1.0f;
        ContactLocation = collision.ContactLocation;
        Impulse = impulse;
    }
}
[AddComponentMenuAttribute("FlingPhysics/Bumper")]
public class PhysicsBumper : MonoBehaviour ,IBumperEventDispatcher{

    public Collider2D ColliderOverride;

    public Vector3 targetPosition;

    public BumperData BumperInfo;

    public event BumperEventHandler OnPlayerHitBumper;

    [SerializeField]
    ActionDispatcher OnPlayerHitOverride;

    /// <summary>
    /// {Require OnPlayerHit}
    /// </summary>
    [LimitCurve(0,1,0,1)]
    public AnimationCurve TargetRatioCurve = AnimationCurve.Linear(0, 0, 1, 0);


    /// <summary>
    /// Looked up on every access, from ColliderOverride when set, otherwise from this object.
    /// </summary>
    PhysicsZoneHandler Handler
    {
        get
        {
            return ColliderOverride != null ? ColliderOverride.GetOrAddPhysicsZoneHandler() : this.GetOrAddPhysicsZoneHandler();
        }
    }

    void OnEnable()
    {
        Handler.OnPlayerCollidedWithZone += HandleOnPlayerCollidedWithZone;
    }

    void OnDisable()
    {
        Handler.OnPlayerCollidedWithZone -= HandleOnPlayerCollidedWithZone;
    }

    void Start()
    {
        if (BumperInfo == null)
        {
            // A default BumperData is created when none is assigned.
            BumperInfo = BumperData.CreateInstance<BumperData>();
        }

        if (ColliderOverride != null)
        {
            ColliderOverride.sharedMaterial = BumperInfo.BumperMaterial;
        }
        else
        {
            this.collider2D.sharedMaterial = BumperInfo.BumperMaterial;
        }
    }

    public ActionDispatcher OnPlayerHit
    {
        get
        {
            // The dispatcher is added on first access, so reading this property can add a
            // component.
            if (OnPlayerHitOverride == null)
            {
                OnPlayerHitOverride = this.gameObject.AddComponent<ActionDispatcher>();
                
            }

            return OnPlayerHitOverride;
        }
    }

    Vector2 averageLocation(Collision2D col)
    {
        Vector2 ret = new Vector2();
        foreach (var contact in col.contacts)
        {
            ret += contact.point;
        }

        return ret;
    }

    Vector2 averageNormals(Collision2D col)
    {
        Vector2 ret = new Vector2();
        foreach (var contact in col.contacts)
        {
            ret += contact.normal;
        }

        ret.Normalize();

        return ret;
    }



    void HandleOnPlayerCollidedWithZone(PhysicsZoneHandler handler, PhysicsZoneCollisionEventInfo info)
    {

        Vector2 point = info.ContactLocation;

        // Points from the contact toward the bumper position plus targetPosition, using only x and
        // y.
        Vector2 idealNormal = new Vector2(this.transform.position.x + targetPosition.x - point.x, this.transform.position.y + targetPosition.y - point.y);
        idealNormal.Normalize();

        Vector2 playerPushNormal = info.PlayerNormal * -1.0f;

        // The dot product maps from -1..1 to 0..1, so aligned normals read 1 and opposite ones 0.
        // The default curve returns 0, so Slerp's weight becomes 1 and the player's own push
        // normal is used.
        float ratio = TargetRatioCurve.Evaluate((Vector2.Dot(idealNormal,playerPushNormal) * 0.5f) + 0.5f);

        Vector3 finalNormal = Vector3.Slerp(idealNormal, playerPushNormal, 1.0f - ratio);

        float rotation = Mathf.Atan2(finalNormal.y, finalNormal.x);

        // The spread is half of randomAngleRange each way, in degrees, converted to radians. A
        // range of 20 gives plus or minus 10 degrees.
        float applyRange = (Random.Range(-BumperInfo.randomAngleRange * 0.5f, BumperInfo.randomAngleRange * 0.5f)) * Mathf.Deg2Rad;
        rotation += applyRange;

        Vector2 finalForce = new Vector2(Mathf.Cos(rotation), Mathf.Sin(rotation));


        var player = info.Player;
        // Scaling is skipped when velocityScale is exactly 1.
        if (BumperInfo.velocityScale != 1.0f)
        {

            player.ScaleVelocity(BumperInfo.velocityScale);
        }

        // finalForce has unit length, so the impulse's size is BumperInfo.impulse.
        var bumperResult = new BumperResult(info, finalForce * BumperInfo.impulse);

        player.BumpAtPosition(this, bumperResult);

        if(BumperInfo.DoHarm)
        {
            player.DoHarm();
        }


        OnPlayerHit.Dispatch(this);

        if (OnPlayerHitBumper != null)
            OnPlayerHitBumper(this, bumperResult);
    }
}
