// Stand-in for NGUI's Localization: a key's text in the loaded language. No language is loaded
// here, so the key itself is the text.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static string Get (string key)
	{
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}
}
