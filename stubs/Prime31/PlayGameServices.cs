// Stand-in for Prime31's PlayGameServices (Google Play Games). Nothing leaves the machine: signing
// in succeeds at once for a local player unless a test sets authenticationFailure; scores and
// achievements sent while signed in are kept here for a test to read; the service's own screens
// are a log line.
using System.Collections.Generic;
using UnityEngine;

public static class PlayGameServices
{
	// The local player's id handed to authenticationSucceededEvent.
	public static string localPlayerId = "local_player";
	// When set, authenticate fails with this message.
	public static string authenticationFailure;

	// Best score by leaderboard id, and the achievement ids unlocked.
	public static readonly Dictionary<string, long> submittedScores = new Dictionary<string, long>();
	public static readonly List<string> unlockedAchievements = new List<string>();

	static bool _debugLog;
	static string _clientId;
	static bool _signedIn;

	public static void enableDebugLog (bool shouldEnable)
	{
		_debugLog = shouldEnable;
	}

	public static void init (string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
	{
		_clientId = clientId;
		log("init " + clientId);
	}

	public static void authenticate ()
	{
		if (authenticationFailure != null)
		{
			_signedIn = false;
			log("authentication failed: " + authenticationFailure);
			GPGManager.authenticationFailed(authenticationFailure);
			return;
		}

		_signedIn = true;
		log("signed in " + localPlayerId + " to " + _clientId);
		GPGManager.authenticationSucceeded(localPlayerId);
	}

	public static void signOut ()
	{
		_signedIn = false;
		log("signed out");
	}

	public static void submitScore (string leaderboardId, long score)
	{
		if (!_signedIn)
		{
			log("score " + score + " not sent to " + leaderboardId + ": not signed in");
			return;
		}

		long best;
		if (!submittedScores.TryGetValue(leaderboardId, out best) || score > best)
		{
			submittedScores[leaderboardId] = score;
		}
		log("score " + score + " sent to " + leaderboardId);
	}

	public static void unlockAchievement (string achievementId, bool showsCompletionNotification)
	{
		if (!_signedIn)
		{
			log("achievement " + achievementId + " not unlocked: not signed in");
			return;
		}

		if (!unlockedAchievements.Contains(achievementId)) unlockedAchievements.Add(achievementId);
		log("achievement " + achievementId + " unlocked");
	}

	public static void showLeaderboard (string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		Debug.Log("PlayGameServices: leaderboard " + leaderboardId + " (" + timeScope + ")");
	}

	public static void showLeaderboards ()
	{
		Debug.Log("PlayGameServices: all leaderboards");
	}

	public static void showAchievements ()
	{
		Debug.Log("PlayGameServices: achievements");
	}

	// Sign-in and sending are logged while debug logging is on.
	static void log (string message)
	{
		if (_debugLog) Debug.Log("PlayGameServices: " + message);
	}
}
