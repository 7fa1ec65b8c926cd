using UnityEngine;

/// <summary>
/// Muneris banner ad callback; the game only logs it.
/// </summary>
public class MunerisADDelegate : IAdDelegate
{
	public void OnAdFailed(string zone, string reason)
	{
		Debug.Log("- Ad " + zone + " not shown: " + reason);
	}
}
