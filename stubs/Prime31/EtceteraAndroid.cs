// Stand-in for Prime31's EtceteraAndroid: native Android dialogs, written to the log. The review
// prompt's answer comes back through EtceteraAndroidManager.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showAlert (string title, string message, string positiveButton)
	{
		Debug.Log("EtceteraAndroid: alert \"" + title + "\": " + message + " [" + positiveButton + "]");
	}

	public static void askForReviewNow (string title, string message, string packageName, bool isAmazonAppStore)
	{
		Debug.Log("EtceteraAndroid: review prompt \"" + title + "\": " + message + " (" + packageName + ")");
	}
}
