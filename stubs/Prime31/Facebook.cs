// Stand-in for Prime31's Facebook (the Graph API client) and the sign-in behind it. Nothing leaves
// the machine: signing in succeeds at once for a local player, and the scores posted here (one a
// user and app) are kept here and are what getScores answers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Facebook
{
	static Facebook _instance;

	public static Facebook instance
	{
		get
		{
			if (_instance == null) _instance = new Facebook();
			return _instance;
		}
		// A test may start over with a new one.
		set { _instance = value; }
	}

	// The local player as "me" answers it.
	public string localUserId = "100000000000001";
	public string localUserName = "Local Player";
	// The namespace of the app signed in with, put on the scores it posts; left null, they carry none.
	public string appNamespace;

	public bool debugRequests;
	public string appAccessToken;
	// A test may make "me" and the scores request fail, as on a network error: they answer this.
	public string requestError;

	// Shares made through showPostMessageDialogWithOptions: picture, name, link, caption.
	public readonly List<Hashtable> posts = new List<Hashtable>();

	bool _sessionValid;

	// A user's latest score in an app (by the app's namespace).
	class Score
	{
		public string userId;
		public string name;
		public int score;
		public string appNamespace;
	}
	readonly List<Score> _scores = new List<Score>();

	public bool isSessionValid ()
	{
		return _sessionValid;
	}

	public void login (string[] permissions)
	{
		log("login with " + string.Join(",", permissions));
		_sessionValid = true;
		FacebookManager.sessionOpened();
	}

	public void logout ()
	{
		log("logout");
		_sessionValid = false;
	}

	/// <summary>
	/// An app access token is the app id and secret joined by a bar.
	/// </summary>
	public void getAppAccessToken (string appId, string secret, Action<string> completionHandler)
	{
		appAccessToken = appId + "|" + secret;
		logRequest("app access token for " + appId);
		completionHandler(appAccessToken);
	}

	/// <summary>
	/// Answers "me" with the local player's id and name while signed in.
	/// </summary>
	public void graphRequest (string graphPath, Prime31.HTTPVerb httpMethod, Action<string, object> completionHandler)
	{
		logRequest(httpMethod + " " + graphPath);
		if (!_sessionValid || requestError != null)
		{
			completionHandler(requestError ?? "no session", null);
			return;
		}
		if (graphPath != "me")
		{
			completionHandler("unknown path: " + graphPath, null);
			return;
		}

		Hashtable me = new Hashtable();
		me["id"] = localUserId;
		me["name"] = localUserName;
		completionHandler(null, me);
	}

	public void postScore (string userId, int score, Action<bool> completionHandler)
	{
		logRequest("post score " + score + " for " + userId);
		if (!_sessionValid)
		{
			completionHandler(false);
			return;
		}
		keepScore(userId, (userId == localUserId) ? localUserName : userId, score, appNamespace);
		completionHandler(true);
	}

	/// <summary>
	/// Another player's score, as if posted from their device: in this app, or in the app of the
	/// namespace given.
	/// </summary>
	public void addScore (string userId, string name, int score, string scoreNamespace = null)
	{
		keepScore(userId, name, score, scoreNamespace ?? appNamespace);
	}

	void keepScore (string userId, string name, int score, string scoreNamespace)
	{
		Score kept = _scores.Find(s => s.userId == userId && s.appNamespace == scoreNamespace);
		if (kept == null)
		{
			kept = new Score { userId = userId, appNamespace = scoreNamespace };
			_scores.Add(kept);
		}
		kept.name = name;
		kept.score = score;
	}

	/// <summary>
	/// Answers {"data": [{score, user{id, name}, application{namespace}}]} from the scores kept.
	/// </summary>
	public void getScores (string userId, Action<string, object> completionHandler)
	{
		logRequest("get scores for " + userId);
		if (requestError != null)
		{
			completionHandler(requestError, null);
			return;
		}
		ArrayList data = new ArrayList();
		foreach (Score entry in _scores)
		{
			Hashtable user = new Hashtable();
			user["id"] = entry.userId;
			user["name"] = entry.name;

			Hashtable application = new Hashtable();
			if (entry.appNamespace != null) application["namespace"] = entry.appNamespace;

			Hashtable item = new Hashtable();
			item["score"] = entry.score;
			item["user"] = user;
			item["application"] = application;
			data.Add(item);
		}

		Hashtable result = new Hashtable();
		result["data"] = data;
		completionHandler(null, result);
	}

	/// <summary>
	/// The share dialog: kept in posts while signed in.
	/// </summary>
	public void showPostMessageDialogWithOptions (string picPath, string name, string link, string caption)
	{
		if (!_sessionValid)
		{
			log("share dialog without a session: " + caption);
			return;
		}
		Hashtable post = new Hashtable();
		post["picture"] = picPath;
		post["name"] = name;
		post["link"] = link;
		post["caption"] = caption;
		posts.Add(post);
		log("shared: " + caption);
	}

	void log (string message)
	{
		Debug.Log("Facebook: " + message);
	}

	// Graph requests are logged while debugRequests is on.
	void logRequest (string message)
	{
		if (debugRequests) log(message);
	}
}
