/// <summary>
/// Defines the player contract and the PlayerEvent callback, which is passed the player it reports
/// on; IPlayer joins read-only motion state, BooleanHandle and PositionHandle factories, physics
/// actions and costume equip calls, and is a GameInterfaceSource of costume sources, receivables
/// and itself.
/// </summary>
public delegate void PlayerEvent(IPlayer player);

/// <summary>
/// Player.
/// </summary>
public interface IPlayer : GameInterfaceSource<ICostumeSource>,GameInterfaceSource<IReceivable>,IBumperEventDispatcher,IReceivable,GameInterface,GameInterfaceSource<IPlayer>
{
	/// <summary>
	/// Position is a Vector3, while Velocity is a Vector2 and Rotation a single float.
	/// </summary>
	UnityEngine.Vector3     Position { get;}
    float                   Rotation { get; }
    UnityEngine.Vector2     Velocity { get; }
    float                   AngularVelocity { get; }
	
	event                   PlayerEvent OnPlayerFling;
	
    /// <summary>
    /// Unlike ICritter, which takes a Vector2, this lock starts from a Vector3 position.
    /// </summary>
    PositionHandle          createPositionLockHandle(UnityEngine.Vector3 initialPosition);
    BooleanHandle           createHidePlayerHandle();
    BooleanHandle           CreateAntiGravityHandle();
    BooleanHandle           CreateDisablePlayerControlHandle();
    BooleanHandle           CreateDisableFlingingHandle();
    BooleanHandle           RequestCanFlingHandle();
    BooleanHandle           createIsChargingHandle();
	
	bool                    AreControlOverridesPresent {get;}
	bool 					IsControlDisabled {get;}
	bool                    IsAbleToFling {get;}
	bool 					IsDragging {get;}

    void                    ApplyImpulse(UnityEngine.Vector2 Impulse);
    void                    ApplySpin(float LinearImpulse);
    void                    BumpAtPosition(PhysicsBumper source, BumperResult r);
    void                    DoHarm();
    void                    DoDestroy();
    void                    CallExcited();
    void					ScaleVelocity(float scale);
    void 					TeleportTo(UnityEngine.Vector3 location);
    void 					AlignTo(float angle);
    float Mass { get; }
    float Inertia { get; }

    /// <summary>
    /// Equip takes the full piece info but unequip needs only its CostumeType; both return a bool.
    /// </summary>
    bool EquipCostumePiece(CostumePieceInfo info);
    bool UnequipCostumePiece(CostumeType type);
}
