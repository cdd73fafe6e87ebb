/*
 * Spawns a pipe whose teleporter is given Edge. When a costume set factory with a Set is linked,
 * it plays the pipe's unlock animation once that factory's fresh-unlock animation completes. Start
 * adds an ActionConsumer, subscribes it to the factory's dispatcher and then hooks its delegate
 * through OnEnable; OnDisable detaches the delegate again.
 */
using UnityEngine;

public class VisitGiftShopFactory : MonoBehaviour
{
    [InjectPrefabOnPostProcess("Assets/Can/Prefabs/Galaxy/CostumePipe.prefab")]
    public GameObject PipePrefabOverride;

    public SceneEdge Edge;
    public UnlockCostumeSetFactory CostumeSetFactory;

    private ActionConsumer UnlockCompleteConsumer;
    private VisitGiftShopController Controller;

    private bool HasStarted;

    void Start()
    {
        UnlockCompleteConsumer = gameObject.AddComponent<ActionConsumer>();

        if (Edge != null)
        {
            var pipe = (GameObject)Instantiate(PipePrefabOverride, transform.position, transform.rotation * PipePrefabOverride.transform.rotation);
            pipe.transform.parent = transform;

            // Make it face the right direction
            if (transform.rotation.eulerAngles.z <= 90.0f || transform.rotation.eulerAngles.z > 270.0f) {
                // This branch runs for a z angle of 0 to 90 or above 270 (for example 45 but not
                // 180); flipping this object's y scale flips the child pipe too.
                var localScale = transform.localScale;
                localScale.y *= -1;
                transform.localScale = localScale;
            }

            pipe.GetComponent<TeleporterSceneNodeFader>().TeleportEdge = Edge;

            if (CostumeSetFactory != null && CostumeSetFactory.Set != null)
            {
                Controller = pipe.GetComponent<VisitGiftShopController>();

                // Reading this property makes the factory initialize if its Start has not run yet.
                CostumeSetFactory.OnFreshUnlockAnimationComplete.AddActionConsumer(UnlockCompleteConsumer);

                foreach (var feDispatcher in pipe.GetComponentsInChildren<CostumeSetAlreadyUnlockedDispatcher>(true))
                {
                    feDispatcher.Set = CostumeSetFactory.Set;
                }
            }

            pipe.SetActive(true);
        }

        // OnEnable first runs before Start, when the consumer does not exist yet, so the guard
        // skips it and Start calls it once the consumer is ready.
        HasStarted = true;
        OnEnable();
    }

    void OnEnable()
    {
        if (HasStarted)
        {
            UnlockCompleteConsumer.OnPendingActionsDelegate = UnlockComplete;
        }
    }

    void OnDisable()
    {
        if (HasStarted)
        {
            UnlockCompleteConsumer.OnPendingActionsDelegate = null;
        }
    }

    void UnlockComplete()
    {
        if (Controller != null)
        {
            Controller.PlayUnlockAnimation();
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = new Color(0.5f, 0.5f, 1.0f);
        Gizmos.DrawSphere(Vector3.zero, 1.67f);
        Gizmos.color = Color.white;
        Gizmos.DrawLine(Vector3.zero, new Vector3(-3.34f, 0.0f, 0.0f));
    }
}
