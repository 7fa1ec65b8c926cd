// Stand-in for Prime31's GoogleIABManager: the events of the Google Play in-app billing. The
// GoogleIAB stand-in raises them; a host or test may raise them too through the public methods.
using System;

public static class GoogleIABManager
{
	/// <summary>
	/// Carries the sku bought.
	/// </summary>
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	public static void purchaseSucceeded (string sku)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(sku);
	}

	public static void purchaseFailed (string error)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(error);
	}
}
