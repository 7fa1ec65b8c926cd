using UnityEngine;

/// <summary>
/// Where the game's local saves (event user, event saves) are kept, and the Easy Save settings
/// they are read and written with.
/// </summary>
public static class LocalSaveConfig
{
	private const string SAVE_FOLDER = "LocalSave";

	/// <summary>
	/// The save path for a named save, inside the app's data folder.
	/// </summary>
	public static string GetSavePath(string name)
	{
		return SAVE_FOLDER + "/" + name + ".xml";
	}

	public static ES2Settings ES2Config
	{
		get
		{
			return new ES2Settings(Application.persistentDataPath);
		}
	}
}
