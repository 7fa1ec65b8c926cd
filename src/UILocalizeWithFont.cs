using UnityEngine;

/// <summary>
/// Sits beside a UILabel. Set key, then Localize() puts the key's localized text on the label.
/// </summary>
public class UILocalizeWithFont : MonoBehaviour
{
	public string key;

	public void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		label.text = Localization.Get(key);
	}
}
