/*
 * Builds a costume unlock display for Set at this position by cloning the unlock prefab as a child
 * and handing Set to its components. Initialize runs once, from Start or from the first read of
 * OnFreshUnlockAnimationComplete, so another object's Start can read the dispatcher before this
 * one has started. PlaceBumpers fans out one cannon per costume in the set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockCostumeSetFactory : MonoBehaviour
{
    [InjectPrefabOnPostProcess("Assets/Can/Prefabs/Galaxy/CostumeUnlock.prefab")]
    public GameObject CostumeUnlockPrefabOverride;

    [CostumeCannonPrefabInjection]
    public GameObject CannonPrefabOverride;

    private bool Initialized;

    public CostumeSet Set;

    public IActionDispatcher OnFreshUnlockAnimationComplete
    {
        get
        {
            Initialize();
            return GetComponentInChildren<InAnimationStateDispatcher>();
        }
    }

    void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (!Initialized) {
            // Placed at this object's position but keeps the prefab's own rotation.
            var costumeUnlock = (GameObject)Instantiate(CostumeUnlockPrefabOverride, transform.position, CostumeUnlockPrefabOverride.transform.rotation);
            costumeUnlock.transform.parent = transform;

            if (Set != null)
            {
                costumeUnlock.GetComponent<CostumeSetSource>().EquippedSet = Set;
                costumeUnlock.GetComponent<CostumeSetAlreadyUnlockedDispatcher>().Set = Set;
                costumeUnlock.GetComponent<CostumeSetFreshlyUnlockedDispatcher>().Set = Set;
                costumeUnlock.GetComponent<EnterUnlockCostume>().set = Set;

                foreach (var equipper in costumeUnlock.GetComponentsInChildren<EquipCostumeSetFactory>(true))
                {
                    equipper.Set = Set;
                }
            }

            // Activated only after the components have Set, so if the prefab is stored inactive,
            // its components see Set when they enable.
            costumeUnlock.SetActive(true);

            Initialized = true;
        }
    }

    void PlaceBumpers(GameObject parent)
    {
        List<GameObject> newBumpers = new List<GameObject>();

        float distance = 0.0f;

        // Set must be assigned here, since its ID is read without a check.
        var infos = GameVarDatabase.CostumeInfosForSetId(Set.ID);
        if (infos != null) {
            foreach (var o in GameVarDatabase.CostumeInfosForSetId(Set.ID))
            {
                GameObject cannon = (GameObject)Instantiate(CannonPrefabOverride, transform.position, transform.rotation);
                cannon.transform.parent = parent.transform;

                cannon.GetComponent<CostumeInfoSource>().PieceInfo = o;
                cannon.GetComponent<BehaviorCostumeCall>().GivenCostume = o;
                newBumpers.Add(cannon);
            }
        }

        //Create the bumpers around the position of the instance of this class
        float angle = 360.0f / newBumpers.Count;
        // Cannon i is placed at -90 degrees plus half a step plus i steps. With 4 cannons the step
        // is 90 and the angles are -45, 45, 135 and 225. Because distance is 0, every cannon stays
        // on this object's position and only its z rotation differs.
        for (int i = newBumpers.Count - 1; i >= 0; i--)
        {
            float totalAngle = Mathf.Deg2Rad * (angle * i + (-90.0f + angle / 2.0f));
            float newPosX = transform.position.x + distance * Mathf.Cos(totalAngle);
            float newPosY = transform.position.y + distance * Mathf.Sin(totalAngle);
            newBumpers[i].transform.position = new Vector3(newPosX, newPosY, transform.position.z);
            newBumpers[i].transform.rotation = Quaternion.Euler(0.0f, 0.0f, totalAngle * Mathf.Rad2Deg);
            newBumpers[i].SetActive(true);
        }
    }


    void OnDrawGizmos() {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 5.0f);
    }
}
