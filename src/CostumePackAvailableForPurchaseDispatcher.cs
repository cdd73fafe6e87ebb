/*
 * Reports whether the costume pack from an assigned or parent-found source is available for
 * purchase according to the build configurator.
 */
using UnityEngine;

using ModestTree.Zenject;

public class CostumePackAvailableForPurchaseDispatcher : StateDispatcherBase
{
	[Inject] public PinballBuildConfigurator BuildConfigurator;
	public ICostumePackSourceContainer CostumePackOverride = new ICostumePackSourceContainer();

	protected override void Start ()
	{
		// Injection runs before base.Start because the first evaluation calls BuildConfigurator.
		SuperInjector.SuperInject(this);
		if(CostumePackOverride.Result == null)
			CostumePackOverride.Result = gameObject.GetGameInterfaceInParents<ICostumePackSource>();
		base.Start();
	}

	protected override bool CheckUnlocked ()
	{
		// True only for the AvailableForPurchase value; a missing source or pack gives false.
		if(CostumePackOverride.Result != null && CostumePackOverride.Result.CostumePack != null)
			return BuildConfigurator.GetCostumePackAvailability(CostumePackOverride.Result.CostumePack.ID) == PinballPurchaseAvailability.AvailableForPurchase;

		return false;
	}
}
