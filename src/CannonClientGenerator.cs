/*
 * Supplies the cannon with its clients: the prefab instantiated for each held player, an optional
 * receiver that takes zone contacts instead of the cannon, and an activity signal the cannon
 * switches while holding its clients.
 */
using UnityEngine;

[AddComponentMenu("Pinball/Cannon Client Generator")]
public class CannonClientGenerator : MonoBehaviour
{
    [SerializeField]
    BooleanDispatcher IsActiveOverride;
    [SerializeField]
    [IUnifiedContainerAttribute]
    IReceiverContainer OnContactReceiverOverride;

    public BooleanDispatcher IsActive
    {
        get
        {
            if (IsActiveOverride == null)
            {
                IsActiveOverride = gameObject.AddComponent<BooleanDispatcher>();
            }

            return IsActiveOverride;
        }
    }
    public IReceiver OnContactReceiver
    {
        get { return OnContactReceiverOverride.GetGameInterface<IReceiver>(); }
        set { OnContactReceiverOverride.Result = value; }
    }

    public FlingClient ClientPrefab;
}
