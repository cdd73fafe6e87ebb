using System.Globalization;

/// <summary>
/// The system's language as a two-letter code, such as "en".
/// </summary>
public class SystemLanguageService : ILanguageService
{
	public string Language
	{
		get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
	}
}
