using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The running combo. Collectibles add their points and the total climbs the tiers; a refresh zone
/// counts a refresh, and an end zone takes the total back to zero.
/// </summary>
public class ComboController : MonoBehaviour
{
	public struct ComboResult
	{
		public int TotalPoints;
		/// <summary>
		/// How many of the Tiers the total has reached: 0 below the first, Tiers.Count at the last.
		/// </summary>
		public int Tier;
	}

	public delegate void ComboEventHandler(ComboController source, ComboEventArgs e);

	public event ComboEventHandler OnComboRefresh;
	/// <summary>
	/// Raised when the combo is ended.
	/// </summary>
	public event ComboEventHandler OnComboDamaged;

	/// <summary>
	/// Point thresholds in rising order.
	/// </summary>
	public List<int> Tiers = new List<int>();

	public ComboResult CurrentResult { get; private set; }

	/// <summary>
	/// Sleeping objects store this and compare it on waking to see whether a refresh happened
	/// meanwhile.
	/// </summary>
	public int NumComboRefreshes { get; private set; }

	public void ModifyCombo(ComboModifierInfo modifier)
	{
		SetTotal(CurrentResult.TotalPoints + modifier.IncrementScore);
	}

	public void RefreshCombo()
	{
		NumComboRefreshes++;
		if (OnComboRefresh != null)
			OnComboRefresh(this, new ComboEventArgs());
	}

	public void EndCombo()
	{
		SetTotal(0);
		if (OnComboDamaged != null)
			OnComboDamaged(this, new ComboEventArgs());
	}

	void SetTotal(int points)
	{
		ComboResult result = new ComboResult();
		result.TotalPoints = points;
		while (result.Tier < Tiers.Count && points >= Tiers[result.Tier])
			result.Tier++;
		CurrentResult = result;
	}
}
