/*
 * State dispatcher that becomes unlocked once the current profile has seen the costume pack. The
 * pack comes from the override container or, if that is empty at Start, from the nearest
 * ICostumePackSource found among the parents.
 */
using UnityEngine;

public class SeenCostumePackDispatcher : StateDispatcherBase {

    public ICostumePackSourceContainer CostumePackOverride = new ICostumePackSourceContainer();
     
    protected override void Start() {
        SuperInjector.SuperInject(this);
        // Resolved before base.Start, because the UpdateLogic call in that method runs
        // CheckUnlocked immediately.
        if (CostumePackOverride.Result == null)
            CostumePackOverride.Result = gameObject.GetGameInterfaceInParents<ICostumePackSource>();
        base.Start();
    }

    protected override bool CheckUnlocked() {
        // With no source, or a source without a pack, this reports locked.
        if (CostumePackOverride.Result != null && CostumePackOverride.Result.CostumePack != null) {
            return PlayerProfileManager.Instance.Current.CheckSeenCostumePack(CostumePackOverride.Result.CostumePack.ID);
        }

        return false;
    }
}
