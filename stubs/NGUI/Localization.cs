// Stand-in for NGUI's Localization: a key's text in the loaded language. No language is loaded
// here, so the key itself is the text.
public static class Localization
{
	public static string Get (string key)
	{
		return key;
	}
}
