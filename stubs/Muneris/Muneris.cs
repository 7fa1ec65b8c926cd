// Stand-in for the Muneris SDK (ads, takeovers, offers, support pages, messages and alerts). No
// ad network is behind it: each call is logged (zones asked and actions completed are also kept
// for a test to read), banner and takeover zones have nothing to show, and no vendor credits
// arrive unless a test queues them (QueueVendorCredits). An alert stays up until the host answers
// it (AnswerAlert).
using System.Collections.Generic;
using UnityEngine;

public static class Muneris
{
	public enum MessageType
	{
		VendorIAP,
	}

	public enum AdAlignment
	{
		Top,
		Bottom,
	}

	// Whether an offer wall has offers; none unless a test sets it.
	public static bool offersAvailable = false;

	// The banner zone asked for and not yet closed; null when none.
	public static string bannerZone;

	// The takeover zones asked for and the actions completed, in order.
	public static readonly List<string> takeoverZones = new List<string>();
	public static readonly List<string> completedActions = new List<string>();

	// The alert up now; null when none.
	public static string alertMessage;
	public static string[] alertButtons;
	static IAlertDelegate _alertDelegate;

	static readonly List<int> _pendingCredits = new List<int>();

	/// <summary>
	/// A vendor credit, handed out by the next CheckMessages that asks for VendorIAP.
	/// </summary>
	public static void QueueVendorCredits (int credits)
	{
		_pendingCredits.Add(credits);
	}

	public static void CheckMessages (MessageType[] types, IMessageDelegate messageDelegate)
	{
		log("check messages");
		if (System.Array.IndexOf(types, MessageType.VendorIAP) < 0) return;

		int[] credits = _pendingCredits.ToArray();
		_pendingCredits.Clear();
		foreach (int c in credits)
		{
			log("vendor credits " + c);
			messageDelegate.OnCreditsReceived(c);
		}
	}

	public static void LoadTakeover (string zone, ITakeoverDelegate takeoverDelegate)
	{
		log("load takeover " + zone);
		takeoverZones.Add(zone);
		takeoverDelegate.OnTakeoverFailed(zone, "no takeover to show");
	}

	public static void LoadAds (string zone, IAdDelegate adDelegate, AdAlignment alignment)
	{
		log("load ads " + zone + " at " + alignment);
		bannerZone = zone;
		adDelegate.OnAdFailed(zone, "no ad to show");
	}

	public static void CloseAds ()
	{
		log("close ads");
		bannerZone = null;
	}

	public static bool HasOffers ()
	{
		return offersAvailable;
	}

	public static void ShowCustomerSupport ()
	{
		log("customer support");
	}

	public static void ShowMoreApps ()
	{
		log("more apps");
	}

	public static void CompleteAction (string actionId)
	{
		log("complete action " + actionId);
		completedActions.Add(actionId);
	}

	public static void DisplayAlert (string title, string message, IAlertDelegate alertDelegate, params string[] buttons)
	{
		log("alert \"" + title + "\": " + message + " [" + string.Join(" | ", buttons) + "]");
		alertMessage = message;
		alertButtons = buttons;
		_alertDelegate = alertDelegate;
	}

	/// <summary>
	/// The player picks the alert's button at index: the alert closes and its delegate is told.
	/// </summary>
	public static void AnswerAlert (int buttonIndex)
	{
		if (alertButtons == null || buttonIndex < 0 || buttonIndex >= alertButtons.Length) return;

		string option = alertButtons[buttonIndex];
		IAlertDelegate alertDelegate = _alertDelegate;
		alertMessage = null;
		alertButtons = null;
		_alertDelegate = null;

		log("alert answered: " + option);
		alertDelegate.OnAlertOption(option);
	}

	static void log (string message)
	{
		Debug.Log("Muneris: " + message);
	}
}
