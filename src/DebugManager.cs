using UnityEngine;

/// <summary>
/// Cheats for the debug buttons.
/// </summary>
public class DebugManager : MonoBehaviour
{
	/// <summary>
	/// Enough to fill a bank of the default size (PointBankInfo.PointsRequired).
	/// </summary>
	const int ChargeGiven = 10;

	public bool HasUnlimitedFlings { get; private set; }

	public void UnlimitedFling()
	{
		HasUnlimitedFlings = true;
	}

	/// <summary>
	/// Charge is the combo total, so this adds to the combo.
	/// </summary>
	public void GiveCharge()
	{
		GameController.Instance.ComboController.ModifyCombo(new ComboModifierInfo(ChargeGiven));
	}
}
