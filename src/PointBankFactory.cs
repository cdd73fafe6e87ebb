/*
 * Configures point banks from a serialized list. Start instantiates the injected prefab as a child
 * and collects its PointBank components. When there are no more entries than banks, entry n-1 is
 * copied onto the bank numbered n, and banks whose number exceeds the entry count are destroyed. A
 * sequencer found among the children is refilled with the kept banks.
 */
using System.Collections.Generic;
using Assets.IUnified;
using UnityEngine;

[System.Serializable]
public class PointBankInfo
{
	public int PointsRequired = 10;
	public float CountDuration;
	public GameProgressMarker Marker;

	[IUnifiedContainer, SerializeField]
	private List<IActionDispatcherContainer> _listenToOnStart;
	private IList<IActionDispatcher> _interfacesDelegate;
	public IList<IActionDispatcher> ListenToOnStart
	{
		get
		{
			{
				// The wrapper is built once and reads the serialized list through a lambda, so it
				// sees a list assigned later by the setter.
				if (_interfacesDelegate == null)
				{
					_interfacesDelegate = new IUnifiedContainers<IActionDispatcherContainer, IActionDispatcher>(() => _listenToOnStart);
				}
				return _interfacesDelegate;
			}
		}
		set
		{
			_listenToOnStart = value.ToContainerList<IActionDispatcherContainer, IActionDispatcher>();
		}
	}
}
public class PointBankFactory : MonoBehaviour
{
	[InjectPrefabOnPostProcess("Assets/Can/Prefabs/Common/PointBank.prefab"), HideInInspector, SerializeField]
	private GameObject Prefab;

	public List<PointBankInfo> PointBanksFromFact;

	private PointBank[] PointBanks;

	private void Start()
	{
		GameObject starbank = (GameObject)GameObject.Instantiate(Prefab, transform.position, transform.rotation);
		starbank.transform.parent = transform;
		PointBanks = starbank.GetComponentsInChildren<PointBank>();
		var pbs = GetComponentInChildren<PointBankSequencer>();
		// Nothing is configured when there are more entries than banks. For example, with 3
		// entries and banks numbered 1 to 5, banks 1 to 3 take entries 0 to 2 and the objects at
		// array positions 3 and 4 are destroyed.
		if (PointBanks.Length > 0 && PointBanksFromFact.Count <= PointBanks.Length)
		{
			if (pbs != null)
			{
				pbs.Banks.Clear();
			}
			foreach (PointBank PointBank in PointBanks)
			{
				if (PointBank.PointBankNumber > PointBanksFromFact.Count)
				{
					Destroy(PointBanks[PointBank.PointBankNumber-1].transform.gameObject);
				}
				else
				{
					if (pbs != null)
					{
						pbs.Banks.Add(PointBank);
					}
					PointBank.PointsRequired = PointBanksFromFact[PointBank.PointBankNumber - 1].PointsRequired;
					PointBank.CountDuration = PointBanksFromFact[PointBank.PointBankNumber - 1].CountDuration;
					PointBank.ListenToOnStart = PointBanksFromFact[PointBank.PointBankNumber - 1].ListenToOnStart;
					PointBank.SetProgressMarker = PointBanksFromFact[PointBank.PointBankNumber - 1].Marker;
				}
			}
		}
	}
}
