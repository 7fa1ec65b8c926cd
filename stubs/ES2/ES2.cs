// Stand-in for Easy Save 2: values kept in files. A string is saved as its text; anything else
// as JSON.
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Save creates any missing folders first; Load reads the whole file and throws when it does not
/// exist.
/// </summary>
public static class ES2
{
	public static bool Exists (string path, ES2Settings settings)
	{
		return File.Exists(fullPath(path, settings));
	}

	public static void Save<T> (T data, string path, ES2Settings settings)
	{
		string file = fullPath(path, settings);
		string dir = Path.GetDirectoryName(file);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);

		if (data is string) File.WriteAllText(file, (string)(object)data);
		else File.WriteAllText(file, JsonSerializer.Serialize(data));
	}

	public static T Load<T> (string path, ES2Settings settings)
	{
		string text = File.ReadAllText(fullPath(path, settings));
		if (typeof(T) == typeof(string)) return (T)(object)text;
		return JsonSerializer.Deserialize<T>(text);
	}

	static string fullPath (string path, ES2Settings settings)
	{
		string folder = (settings != null && settings.saveFolder != null) ? settings.saveFolder : Application.persistentDataPath;
		return Path.Combine(folder, path);
	}
}
