using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Banks the combo's points. TryFill, while the bank can fill, takes from the combo the points the
/// bank still needs (or all it has) and counts them in over CountDuration. A full bank is filled and
/// records its progress marker in the profile; a bank whose marker is recorded already starts full.
/// </summary>
[AddComponentMenu("Pinball/Point Bank")]
public class PointBank : MonoBehaviour
{
	/// <summary>
	/// 1-based place among the banks of the prefab.
	/// </summary>
	public int PointBankNumber = 1;
	public int PointsRequired = 10;
	public float CountDuration;

	public int PointsInBank { get; private set; }
	public float NormalizedCount { get; private set; }
	public bool IsCounting { get; private set; }

	/// <summary>
	/// Each positive action from these, listened to from Start, tries to fill the bank.
	/// </summary>
	public IList<IActionDispatcher> ListenToOnStart { private get; set; }

	GameProgressMarker ProgressMarker;
	public GameProgressMarker SetProgressMarker
	{
		set
		{
			ProgressMarker = value;
			if (value.ExistsInDatabase() && PlayerProfileManager.Instance.Current.CheckFlag(value.ID))
				Fill();
		}
	}

	BooleanDispatcher canFill;
	/// <summary>
	/// On while the bank is not filled and the combo holds points.
	/// </summary>
	public BooleanDispatcher CanFill
	{
		get
		{
			if (canFill == null)
				canFill = gameObject.AddComponent<BooleanDispatcher>();
			return canFill;
		}
	}

	BooleanDispatcher isFilled;
	public BooleanDispatcher IsFilled
	{
		get
		{
			if (isFilled == null)
				isFilled = gameObject.AddComponent<BooleanDispatcher>();
			return isFilled;
		}
	}

	ActionConsumer StartConsumer;

	void Start()
	{
		StartConsumer = gameObject.AddComponent<ActionConsumer>();
		if (ListenToOnStart != null)
		{
			foreach (IActionDispatcher d in ListenToOnStart)
			{
				if (d != null)
					d.AddActionConsumer(StartConsumer);
			}
		}
		StartConsumer.OnPendingActionsDelegate = HandleStartActions;
	}

	void HandleStartActions()
	{
		if (StartConsumer.ConsumePositiveActions() > 0)
			TryFill();
	}

	void Update()
	{
		CanFill.SetEnabled(this, !IsFilled.IsEnabled && GameController.Instance.ComboController.CurrentResult.TotalPoints > 0);
	}

	public void TryFill()
	{
		if (CanFill.IsEnabled && !IsCounting)
			StartCoroutine(Count());
	}

	IEnumerator Count()
	{
		IsCounting = true;
		ComboController combo = GameController.Instance.ComboController;
		int points = Mathf.Min(combo.CurrentResult.TotalPoints, PointsRequired - PointsInBank);
		combo.ModifyCombo(new ComboModifierInfo(-points));

		float from = PointsInBank;
		for (float t = 0f; t < CountDuration; t += Time.deltaTime)
		{
			SetCount(Mathf.Lerp(from, from + points, t / CountDuration));
			yield return null;
		}
		SetCount(from + points);
		IsCounting = false;

		if (PointsInBank >= PointsRequired)
			Fill();
	}

	void SetCount(float count)
	{
		PointsInBank = (int)count;
		NormalizedCount = count / PointsRequired;
	}

	void Fill()
	{
		SetCount(PointsRequired);
		IsFilled.SetEnabled(this, true);
		if (ProgressMarker.ExistsInDatabase())
			PlayerProfileManager.Instance.Current.UnlockProgressMarker(ProgressMarker.ID);
	}
}
