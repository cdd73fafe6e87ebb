using UnityEngine;

/// <summary>
/// The system's language as the engine reports it, such as "English".
/// </summary>
public class SystemLanguageService : ILanguageService
{
	public string Language
	{
		get { return Application.systemLanguage.ToString(); }
	}
}
