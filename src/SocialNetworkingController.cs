using System;
using UnityEngine;

/// <summary>
/// The game's Facebook sign-in and sharing, over the Facebook plugin. Raises OnSuccessedLogin once
/// the plugin reports the session opened and OnLogout on logout.
/// </summary>
public static class SocialNetworkingController
{
	public static event Action OnSuccessedLogin;
	public static event Action OnLogout;

	public static bool IsLoggedIn()
	{
		return Facebook.instance.isSessionValid();
	}

	public static void loginWithRequestedPermissions(string[] permissions)
	{
		// Every login goes through here; listening once is enough.
		FacebookManager.sessionOpenedEvent -= onSessionOpened;
		FacebookManager.sessionOpenedEvent += onSessionOpened;
		Facebook.instance.login(permissions);
	}

	public static void Logout()
	{
		Facebook.instance.logout();
		if (OnLogout != null)
		{
			OnLogout();
		}
	}

	public static void showPostMessageDialogWithOptions(string picPath, string name, string link, string caption)
	{
		Facebook.instance.showPostMessageDialogWithOptions(picPath, name, link, caption);
	}

	private static void onSessionOpened()
	{
		Debug.Log("Facebook session opened");
		if (OnSuccessedLogin != null)
		{
			OnSuccessedLogin();
		}
	}
}
