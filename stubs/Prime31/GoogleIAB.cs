// Stand-in for Prime31's GoogleIAB (Google Play in-app billing). There is no app store here, so
// nothing is paid: a purchase is answered with GoogleIABManager's purchaseFailedEvent, unless a
// test's own call to setPurchasesPaid(true) has made purchases pay; then purchaseSucceededEvent
// gets the sku.
public static class GoogleIAB
{
	static bool _purchasesPaid;

	/// <summary>
	/// Not in the plugin: a test's own call sets whether purchases are paid from now on.
	/// </summary>
	public static void setPurchasesPaid (bool paid)
	{
		_purchasesPaid = paid;
	}

	public static void purchaseProduct (string sku)
	{
		if (_purchasesPaid)
			GoogleIABManager.purchaseSucceeded(sku);
		else
			GoogleIABManager.purchaseFailed("Purchase of " + sku + " was not paid");
	}
}
