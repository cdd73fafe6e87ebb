using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// The keys of the outside services, read from the settings file Resources/ApiKeys.json that ships
/// inside the game. The shipped file holds no real keys: every value is empty until a build fills it.
/// </summary>
public static class ApiKeys
{
	private static Dictionary<string, string> Values;

	public static string Get(string name)
	{
		if (Values == null)
		{
			using (var stream = typeof(ApiKeys).Assembly.GetManifestResourceStream("ApiKeys.json"))
			{
				Values = JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
			}
		}
		return Values[name];
	}
}
