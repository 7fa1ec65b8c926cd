using UnityEngine;
using System.Text.Json;

/// <summary>
/// Reads the app's settings from Resources/appConfig (JSON) the first time they are asked for.
/// </summary>
public static class AppConfigController
{
	private static AppConfig _appConfig;

	public static AppConfig GetCurrentAppConfig()
	{
		if (_appConfig == null)
		{
			string configText = (Resources.Load("appConfig") as TextAsset).text;
			_appConfig = JsonSerializer.Deserialize<AppConfig>(configText, new JsonSerializerOptions { IncludeFields = true });
		}
		return _appConfig;
	}
}
