// Stand-in for Prime31's EtceteraAndroid: native Android dialogs, written to the log and kept for a
// test to read. The review prompt's answer comes back through EtceteraAndroidManager.
using UnityEngine;

public static class EtceteraAndroid
{
	// The last alert shown.
	public static string alertMessage;
	// The title of the review prompt up now; null when none.
	public static string reviewTitle;

	public static void showAlert (string title, string message, string positiveButton)
	{
		alertMessage = message;
		Debug.Log("EtceteraAndroid: alert \"" + title + "\": " + message + " [" + positiveButton + "]");
	}

	public static void askForReviewNow (string title, string message, string packageName, bool isAmazonAppStore)
	{
		reviewTitle = title;
		Debug.Log("EtceteraAndroid: review prompt \"" + title + "\": " + message + " (" + packageName + ")");
	}
}
