using UnityEngine;

/// <summary>
/// Muneris takeover callback; the game only logs it.
/// </summary>
public class MunerisTakeoverDelegate : ITakeoverDelegate
{
	public void OnTakeoverFailed(string zone, string reason)
	{
		Debug.Log("- Takeover " + zone + " not shown: " + reason);
	}
}
