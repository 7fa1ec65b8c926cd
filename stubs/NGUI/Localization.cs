// Stand-in for NGUI's Localization: a key's text in the loaded language. Text is loaded in NGUI's
// language-file form, one "key = value" a line; with nothing loaded, or for a key it lacks, the
// key itself is the text.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	/// <summary>
	/// Loads a language file's text in place of what was loaded before.
	/// </summary>
	public static void Load (string text)
	{
		mDictionary = new Dictionary<string, string>();
		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;

			int eq = line.IndexOf('=');
			if (eq <= 0) continue;

			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			mDictionary[key] = val;
		}
	}

	public static string Get (string key)
	{
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}
}
