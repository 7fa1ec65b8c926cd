using UnityEngine;

/// <summary>
/// Reads the app's settings from Resources/appConfig (XML) the first time they are asked for.
/// </summary>
public static class AppConfigController
{
	private static AppConfig _appConfig;

	public static AppConfig GetCurrentAppConfig()
	{
		if (_appConfig == null)
		{
			string configText = (Resources.Load("appConfig") as TextAsset).text;
			_appConfig = ESXMLSerializer.Deserialize2<AppConfig>(configText);
		}
		return _appConfig;
	}
}
