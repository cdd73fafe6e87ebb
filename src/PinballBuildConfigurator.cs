/*
 * Derives build-dependent behaviour from the build target and flags: whether purchases are
 * offered, which input type applies, and whether worlds, costume packs and the golden ticket are
 * unlocked, purchasable, unavailable or hidden. Availability combines each item's configured mode
 * from GameVarDatabase with OffersMicroTransactions and the purchases recorded in the current
 * player profile.
 */
using UnityEngine;

public class PinballBuildConfigurator : IReleaseBuildService {

	public PinballBuildConfigurator(PinballBuildTarget target, bool isReleaseBuild, bool useLiveAnalytics) {
		BuildTarget = target;
		IsReleaseBuild = isReleaseBuild;
		UseLiveAnalytics = useLiveAnalytics;
	}
	
	public PinballBuildTarget BuildTarget { private set; get; }
	
	public bool IsReleaseBuild { private set; get; }
	
	public bool UseLiveAnalytics { private set; get; }
	
	public bool OffersMicroTransactions {
		get {
			// Android, iOS and Other offer purchases; any other target value falls to the default
			// and does not.
			switch (BuildTarget) {
			case PinballBuildTarget.Android:
				return true;
			case PinballBuildTarget.iOS:
				return true;
			case PinballBuildTarget.Other:
				return true;
			default:
				return false;
			}
		}
	}
	
	public PinballInputType InputType {
		get {
			switch (BuildTarget) {
			case PinballBuildTarget.Android:
			// Both mobile targets use touch; every other target uses mouse.
			case PinballBuildTarget.iOS:
				return PinballInputType.touch;
			default:
				return PinballInputType.mouse;
			}
		}
	}
	
	#region IReleaseBlockingService
	
	public PinballWorldAvailability GetWorldAvailability(string worldId) {
		var worldInfo = GameVarDatabase.WorldZoneInfoForId(worldId);
		// An unknown world id is hidden rather than treated as an error.
		if (worldInfo == null) {
			return PinballWorldAvailability.Invisible;
		}
		switch (worldInfo.Availability) {
		case WorldZoneAvailability.AlwaysAvailable:
			return PinballWorldAvailability.Unlocked;
		case WorldZoneAvailability.AvailableOnlyByPurchase:
			// Purchase-only worlds cannot be reached on builds without purchases, whereas the next
			// case unlocks its worlds there.
			if (!OffersMicroTransactions) {
				return PinballWorldAvailability.Unavailable;
			}
			if (PlayerProfileManager.Instance.Current.CheckWorldPurchaseRecorded(worldId)) {
				return PinballWorldAvailability.Unlocked;
			}
			return PinballWorldAvailability.AvailableForPurchase;
		case WorldZoneAvailability.AvailableByPurchaseOrWhenPurchasesDisabled:
			if (!OffersMicroTransactions) {
				return PinballWorldAvailability.Unlocked;
			}
			if (PlayerProfileManager.Instance.Current.CheckWorldPurchaseRecorded(worldId)) {
				return PinballWorldAvailability.Unlocked;
			}
			return PinballWorldAvailability.AvailableForPurchase;
		case WorldZoneAvailability.ComingSoon:
			return PinballWorldAvailability.Unavailable;
		case WorldZoneAvailability.Invisible:
			return PinballWorldAvailability.Invisible;
		default:
			return PinballWorldAvailability.Invisible;
		}
	}

	public PinballPurchaseAvailability GetCostumePackAvailability(string packId) {
		var packInfo = GameVarDatabase.CostumePackInfoForId(packId);
		if (packInfo == null) {
			return PinballPurchaseAvailability.Unavailable;
		}
		// On builds without purchases, a pack whose parent world is not unlocked is unavailable
		// before its purchase mode is checked; for example, a pack in a purchase-only world is
		// unavailable there, since that world is Unavailable.
		if (!OffersMicroTransactions && packInfo.ParentWorldID != null && GetWorldAvailability(packInfo.ParentWorldID) != PinballWorldAvailability.Unlocked) {
			return PinballPurchaseAvailability.Unavailable;
		}
		switch (packInfo.PurchaseMode) {
		case CostumePackPurchaseMode.SetsIndividuallyUnlockable:
			// Individually unlockable sets make the pack itself count as unlocked once it passes
			// the check above.
			return PinballPurchaseAvailability.Unlocked;
		case CostumePackPurchaseMode.AvailableByPurchaseOrWhenPurchasesDisabled:
			if (!OffersMicroTransactions) {
				return PinballPurchaseAvailability.Unlocked;
			}
			if (PlayerProfileManager.Instance.Current.CheckCostumePackPurchaseRecorded(packId)) {
				return PinballPurchaseAvailability.Unlocked;
			}
			return PinballPurchaseAvailability.AvailableForPurchase;
		case CostumePackPurchaseMode.MustPurchase:
			if (!OffersMicroTransactions){
				return PinballPurchaseAvailability.Unavailable;
			}
			if (PlayerProfileManager.Instance.Current.CheckCostumePackPurchaseRecorded(packId)) {
				return PinballPurchaseAvailability.Unlocked;
			}
			return PinballPurchaseAvailability.AvailableForPurchase;
		default:
			return PinballPurchaseAvailability.Unavailable;
		}
	}

	public PinballPurchaseAvailability GoldenTicketAvailability {
		get {
			// Without purchases the golden ticket is unavailable even if a purchase was recorded,
			// because this check comes first.
			if (!OffersMicroTransactions) {
				return PinballPurchaseAvailability.Unavailable;
			}
			if (PlayerProfileManager.Instance.Current.CheckGoldenTicketPurchaseRecorded()) {
				return PinballPurchaseAvailability.Unlocked;
			}
			return PinballPurchaseAvailability.AvailableForPurchase;
		}
	}

	#endregion
}
