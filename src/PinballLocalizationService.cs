using System;
using System.Collections.Generic;

/// <summary>
/// The game's text by key. The game ships in English only, so its table is here; a key missing
/// from the table is returned as it is. Packs and worlds are named by their ids.
/// </summary>
public class PinballLocalizationService
{
	private static readonly Dictionary<string, string> Strings = new Dictionary<string, string> {
		{ "okay", "OK" },
		{ "costumeUnlockedTitle", "Costume Unlocked!" },
		{ "costumeUnlockedBody", "You unlocked the {0} costume pack." },
		{ "UnlockCostumeLabelFormat", "Unlock the {0} costume pack?" },
		{ "UnlockAccept", "Unlock" },
		{ "UnlockReject", "Not Now" },
		{ "PurchaseCostumeLabelFormat", "Buy the {0} costume pack?" },
		{ "PurchaseCostumeAccept", "Buy for {0}" },
		{ "PurchaseCostumeReject", "No Thanks" },
		{ "errorTitle", "Something Went Wrong" },
	};

	public string GetLocalizedString(string key)
	{
		string value;
		return Strings.TryGetValue(key, out value) ? value : key;
	}

	public string GetLocalizedString(string key, params object[] args)
	{
		return string.Format(GetLocalizedString(key), args);
	}

	public string GetCostumePackName(string packId)
	{
		return packId;
	}

	public string GetWorldName(string worldId)
	{
		return worldId;
	}

	/// <summary>
	/// The alert for an error shows the error's own message.
	/// </summary>
	public LocalizedAlertData GetErrorAlertData(Exception error)
	{
		var data = new LocalizedAlertData();
		data.title = GetLocalizedString("errorTitle");
		data.message = error.Message;
		data.cancelMessage = GetLocalizedString("okay");
		return data;
	}
}
