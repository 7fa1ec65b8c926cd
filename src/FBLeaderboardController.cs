/*
 * Manages a Facebook score leaderboard. It makes sure the player is logged in and that an app
 * access token exists, then learns the player's id from a "me" graph request. It can then post a
 * score, or fetch, filter and sort scores and download each player's picture. Calls that lack
 * these prerequisites go through init, which records the follow-up in _afterTokenFetchAction.
 * Login and reauthorization callbacks lead to getAccessToken, and onAppAccessTokenFetched runs the
 * recorded action once, then resets it. Results go out through OnScoresGet and OnThumbnailGet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FBLeaderboardController : MonoBehaviour {
	/// <summary>
	/// Filled from the "me" response; postScore can post immediately only while this is set.
	/// </summary>
	public static string CurrentPlayerID = null;

	private static FBLeaderboardController _Instance;
	public static event Action<string, Texture> OnThumbnailGet;
	public static event Action<List<ScoreInfo>> OnScoresGet;

	private List<ScoreInfo> _scoreInfos = new List<ScoreInfo>();
	/// <summary>
	/// Follow-up to run once the player's id is known; NULL means none.
	/// </summary>
	public enum AfterTokenFetchAction{NULL, GetScore, PostScore};
	AfterTokenFetchAction _afterTokenFetchAction;
	/// <summary>
	/// Score held while login or token fetch is in progress; reset to 0 once posted.
	/// </summary>
	private int _pendingToPostScore;
	
	private bool _isReauthorizing;

	/// <summary>
	/// The score stays a string; CompareTo negates the integer comparison, so Sort puts "120"
	/// before "80". A missing or non-numeric score throws during Sort.
	/// </summary>
	public class ScoreInfo : IComparable<ScoreInfo>{
		public string fbID;
		public string name;
		public string score;
		public Texture thumbnail;

		public int CompareTo(ScoreInfo scoreInfo){
			return -int.Parse(score).CompareTo(int.Parse(scoreInfo.score));
		}
	}

	/// <summary>
	/// When another instance exists it returns without registering anything, so _Instance keeps
	/// pointing at the first one.
	/// </summary>
	private void Awake(){
		if(FindObjectsOfType(typeof(FBLeaderboardController)).Length > 1){
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		_Instance = this;

		Facebook.instance.debugRequests = true;
	}

	public static FBLeaderboardController GetInstance(){
		return _Instance;
	}

	/// <summary>
	/// Subscribed only on init's not-logged-in path; every login or reauthorization outcome
	/// unsubscribes all four handlers.
	/// </summary>
	private void addListeners(){
		FacebookManager.sessionOpenedEvent += onLoginSucceeded;
		FacebookManager.loginFailedEvent += onLoginFailed;

		FacebookManager.reauthorizationSucceededEvent += facebookReauthorizationWithPublishPermissionsSucceededEvent;
		FacebookManager.reauthorizationFailedEvent += facebookReauthorizationWithPublishPermissionsFailedEvent;
	}

	/// <summary>
	/// When not logged in, requests login with publish permission and waits for the callbacks.
	/// Otherwise it reuses an existing app token or fetches one.
	/// </summary>
	public void init(AfterTokenFetchAction action){
		_afterTokenFetchAction = action;
		Debug.Log("FB Leaderboard: init");
		if(!SocialNetworkingController.IsLoggedIn()){
			Debug.Log("FB Leaderboard: init rountine 1");
			addListeners();
			SocialNetworkingController.loginWithRequestedPermissions(new string[]{"publish_actions"});
		}else{
			Debug.Log("FB Leaderboard: init rountine 2");
			if(Facebook.instance.appAccessToken == null){
				getAccessToken();
			}else{
				onAppAccessTokenFetched(Facebook.instance.appAccessToken);
			}
		}
	}

	#region Login callbacks
	/// <summary>
	/// Success and failure of reauthorization both continue to fetch the app token.
	/// </summary>
	private void facebookReauthorizationWithPublishPermissionsSucceededEvent(){
		Debug.Log("FB Leaderboard: facebookReauthorizationWithPublishPermissionsSucceededEvent");
		_isReauthorizing = false;
		removeFBListeners();
		getAccessToken();
	}

	private void facebookReauthorizationWithPublishPermissionsFailedEvent( string error ){
		Debug.Log("FB Leaderboard: facebookReauthorizationWithPublishPermissionsFailedEvent: " + error);
		_isReauthorizing = false;
		removeFBListeners();
		getAccessToken();
	}

	private void onLoginSucceeded(){
		Debug.Log("FB Leaderboard: onLoginSucceeded");
		removeFBListeners();
		getAccessToken();
	}

	private void reauthorizeForPublish(){
	}

	/// <summary>
	/// Stops the chain; the recorded follow-up action stays set.
	/// </summary>
	private void onLoginFailed(string reason){
		Debug.Log("FB Leaderboard: onLoginFailed: " + reason);
		removeFBListeners();
	}

	private void removeFBListeners(){
		FacebookManager.sessionOpenedEvent -= onLoginSucceeded;
		FacebookManager.loginFailedEvent -= onLoginFailed;
		FacebookManager.reauthorizationSucceededEvent -= facebookReauthorizationWithPublishPermissionsSucceededEvent;
		FacebookManager.reauthorizationFailedEvent -= facebookReauthorizationWithPublishPermissionsFailedEvent;
	}
	#endregion

	/// <summary>
	/// Requests the app token with the configured Facebook app id and secret; the result arrives in
	/// onAppAccessTokenFetched.
	/// </summary>
	private void getAccessToken(){
		Debug.Log("FB Leaderboard: getAccessToken");
		Facebook.instance.getAppAccessToken(AppConfigController.GetCurrentAppConfig().facebookID, AppConfigController.GetCurrentAppConfig().facebookSecret, onAppAccessTokenFetched);
	}
	
	/// <summary>
	/// Asks for "me" to learn the player's id. An error, an OAuthException or a null result only
	/// logs and leaves the pending action recorded.
	/// </summary>
	private void onAppAccessTokenFetched(string token){
		Debug.Log("FB Leaderboard: onAppAccessTokenFetched");
		Facebook.instance.graphRequest("me", Prime31.HTTPVerb.GET, delegate (string error, object obj){
			if( error != null ){
				Debug.Log("self profile error: " + error );
				
			}
			else if( obj != null ){
				Hashtable hash = obj as Hashtable;
				if(hash.Contains("error") && (hash["error"] as Hashtable).ContainsValue( "OAuthException" )){
					Debug.Log("OAuthException");
				}else{
					Debug.Log("FB Leaderboard: onAppAccessTokenFetched - token fetched, follow-up action");
					CurrentPlayerID = hash["id"].ToString();
					if(_afterTokenFetchAction == AfterTokenFetchAction.GetScore){
						getScores();
					}else if(_afterTokenFetchAction == AfterTokenFetchAction.PostScore){
						postScore(_pendingToPostScore);
					}
					// Reset so the recorded action runs once per successful fetch.
					_afterTokenFetchAction = FBLeaderboardController.AfterTokenFetchAction.NULL;
				}
			}else{
				Debug.Log("self profile null obj");
			}
		});
	}

	private void onAppAccessTokenExtended(DateTime? newDate){
		Debug.Log("FB Leaderboard: onAppAccessTokenExtended");
		getAccessToken();
	}
	
	/// <summary>
	/// Returns true when the score is posted now or queued behind init, and false when the player
	/// is not logged in.
	/// </summary>
	public bool postScore(int score){
		Debug.Log("FB Leaderboard: attempt PostScore: " + score);
		if(CurrentPlayerID != null){
			Facebook.instance.postScore(CurrentPlayerID, score, onPostScoreCompleted);
			_pendingToPostScore = 0;
			return true;
		}
		
		Debug.Log("FB Leaderboard: PostScore - No CurrentPlayerID");
		if(SocialNetworkingController.IsLoggedIn()){
			_afterTokenFetchAction = AfterTokenFetchAction.PostScore;
			_pendingToPostScore = score;
			init(AfterTokenFetchAction.PostScore);
			return true;
		}
		Debug.Log("FB Leaderboard: PostScore - Not Logged in");
		return false;
	}
	
	private void onPostScoreCompleted(bool result){
		Debug.Log("FB Leaderboard: onPostScoreCompleted: " + result);
	}
	
	/// <summary>
	/// With a token, requests scores for the configured app; without one, init fetches a token and
	/// calls back here.
	/// </summary>
	public void getScores(){
		Debug.Log("FB Leaderboard: startGetScores");
		if(Facebook.instance.appAccessToken != null){
			Facebook.instance.getScores(AppConfigController.GetCurrentAppConfig().facebookID, onGetScoresCompleted);
		}else{
			Debug.Log("FB Leaderboard: startGetScores - No access token");
			init(AfterTokenFetchAction.GetScore);
		}
	}
	
	/// <summary>
	/// Builds the list from values["data"]. A top-level "score" key gives the score. In nested
	/// tables, a "namespace" that differs from the configured facebookNamespace rejects the entry,
	/// and "user" supplies id and name. Listeners are notified only if some entry carried a score
	/// key or the list is empty.
	/// </summary>
	private void onGetScoresCompleted(string key, object values){
		Debug.Log("FB Leaderboard: onGetScoresCompleted: " + key);
		_scoreInfos = new List<ScoreInfo>();
		ArrayList scoreList = (values is Hashtable) ? (values as Hashtable)["data"] as ArrayList : null;
		ScoreInfo scoreInfo;
		bool acceptScore;
		
		bool found = false;
		if(scoreList == null){
			Debug.Log("FB Leaderboard: onGetScoresCompleted invalid result");
			return;
		}
		foreach(var item in scoreList){
			scoreInfo = new ScoreInfo();
			acceptScore = true;
			if(item is Hashtable){
				foreach(DictionaryEntry de in item as Hashtable){
					
					if(de.Key.ToString() == "score"){
						scoreInfo.score = de.Value.ToString();
						found = true;
					}
					if(de.Value is Hashtable){
						foreach(DictionaryEntry de2 in de.Value as Hashtable){
							if(de2.Key.ToString() == "namespace"){
								if(de2.Value.ToString() != AppConfigController.GetCurrentAppConfig().facebookNamespace){
									acceptScore = false;
									break;
								}
							}else if(de.Key.ToString() == "user" && de2.Key.ToString() == "id"){
								scoreInfo.fbID = de2.Value.ToString();
							}else if(de.Key.ToString() == "user" && de2.Key.ToString() == "name"){
								scoreInfo.name = de2.Value.ToString();
							}
						}
					}
					if(!acceptScore){
						break;
					}
				}
			}
			if(acceptScore){
				_scoreInfos.Add(scoreInfo);
			}
		}
		_scoreInfos.Sort();
		// One picture request per accepted entry; each arrives separately through OnThumbnailGet,
		// keyed by fbID.
		foreach(ScoreInfo scoreInfoForThumbnail in _scoreInfos){
			getThumbnail(scoreInfoForThumbnail.fbID);
		}
		if(found || scoreList.Count == 0){
			if(OnScoresGet != null){
				OnScoresGet(_scoreInfos);
			}
		}
	}
	
	/// <summary>
	/// Compares against the id learned from "me"; false until that request succeeds.
	/// </summary>
	public bool isCurrentPlayer(string fbID){
		return CurrentPlayerID == fbID;
	}

	public void getThumbnail(string fbID){
		StartCoroutine(startGetThumbnail(fbID));
	}
	
	/// <summary>
	/// Downloads the public profile picture; errors are only logged.
	/// </summary>
	private IEnumerator startGetThumbnail(string fbID){
		WWW iconWWW = new WWW("http://graph.facebook.com/" + fbID + "/picture");
		Debug.Log("http://graph.facebook.com/" + fbID + "/picture");
		yield return iconWWW;
		if(iconWWW.error == null){
			if(OnThumbnailGet != null){
				OnThumbnailGet(fbID, iconWWW.texture);
			}
		}else{
			Debug.Log(iconWWW.error);
		}
	}
}
