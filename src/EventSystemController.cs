/*
 * Connects the game to a remote event service. On startup it logs in with stored credentials, or
 * registers a new user if none are stored. It then fetches the event list, merges it with locally
 * saved per-event show counts, and picks one banner to download and announce. Start fixes the
 * order: registerOrLogin must set isLoggedIn, auth_token and access_id before fetchEvents signs
 * its request, and loadEventSaves must fill eventSaves before fetchEvents adds to it. Results
 * reach other code only through the static events, and the state lives on the single instance kept
 * across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

using MiniJSON;

public class EventSystemController : MonoBehaviour {
	/// <summary>
	/// Base endpoint; getURL adds "?" plus a method name and slash-separated parameters to it.
	/// </summary>
	public string apiURLPrefix = "https://events-api.example/dc/tycoon/api.php";
	/// <summary>
	/// Assigned in Awake to the first instance only; GetInstance returns it.
	/// </summary>
	private static EventSystemController _Instance;

	/// <summary>
	/// Raised with the downloaded banner texture and the banner's link URL.
	/// </summary>
	public static event Action<Texture2D, string> OnEventBannerLoadCompleted;
	public static event Action<string> OnEventBannerLoadFailed;
	public static event Action OnLoginCompleted;
	public static event Action OnRegisterCompleted;
	public static event Action OnQueryCompleted;

	public EventUserData eventUserData {
		get;set;
	}
	/// <summary>
	/// One entry per event id; shownCount records how many times that event's banner was downloaded
	/// and shown.
	/// </summary>
	public List<EventSave> eventSaves {
		get;set;
	}
	public List<EventData> eventDatas {
		get;set;
	}

	public bool isLoggedIn {
		get;set;
	}
	/// <summary>
	/// Set on a successful login or registration; used as the HMAC key when signing the events
	/// query.
	/// </summary>
	public string auth_token {
		get; set;
	}
	/// <summary>
	/// Also set on login or registration; sent in the Authorization header next to the signature.
	/// </summary>
	public int access_id {
		get; set;
	}

	/// <summary>
	/// FindObjectsOfType also counts this component, so a count above one means another instance
	/// already exists; the newcomer's whole GameObject is destroyed so only the first survives
	/// across scene loads.
	/// </summary>
	private void Awake() {
		if (FindObjectsOfType(typeof(EventSystemController)).Length > 1) {
			Debug.LogWarning("! More than 1	EventSystemController. Destroy and return.");
			DestroyImmediate(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		_Instance = this;
	}

	public static EventSystemController GetInstance() {
		return _Instance;
	}

	/// <summary>
	/// Waits for the login or registration round trip, and only if it succeeded loads saves, waits
	/// for the event query, then chooses a banner.
	/// </summary>
	private IEnumerator Start() {
		yield return StartCoroutine(registerOrLogin());
		if (isLoggedIn) {
			loadEventSaves();
			yield return StartCoroutine(fetchEvents());
			loadEventBanner();
		}
	}

	/// <summary>
	/// Clears isLoggedIn first, so any failure path (network exception, unparsable JSON, unexpected
	/// status) leaves the controller logged out; each failure only logs a warning and ends the
	/// coroutine.
	/// </summary>
	private IEnumerator registerOrLogin() {
		isLoggedIn = false;
		if (loadUser()) {
			// Login
			Debug.Log ("- Trying to login event system");
			// For example prefix + "?user/<name>/<passwd>"; the stored credentials are placed in
			// the path.
			string url = getURL("user", this.eventUserData.user_name, this.eventUserData.user_passwd);

			HTTP.Request request = new HTTP.Request("GET", url);
			request.Send();

			// Polls once per frame until the request finishes.
			while (!request.isDone) {
				yield return new WaitForEndOfFrame();
			}

			if (request.exception != null) {
				Debug.LogWarning("! Cannot login user: " + request.exception);
				yield break;
			}

			HTTP.Response response = request.response;

			var jsonObject = Json.Deserialize(response.Text);
			if (jsonObject == null) {
				Debug.LogWarning("! Login error: cannot intrepret response: " + response.Text);
				yield break;
			}
			if (!(jsonObject is IDictionary)) {
				Debug.LogWarning("! Login error: cannot intrepret response: " + response.Text);
				yield break;
			}
			IDictionary jsonO = (IDictionary)jsonObject;
			// The status is read from the JSON body; MiniJSON yields integers as Int64, hence the
			// double cast. A missing key unboxes null and throws.
			if ((Int64)jsonO["http_status"] == 200) {
				isLoggedIn = true;
				this.auth_token = (string)jsonO["auth_token"];
				this.access_id = (int)(Int64)jsonO["access_id"];
				Debug.Log("- Login completed");
				if (OnLoginCompleted != null) {
					OnLoginCompleted();
				}
			} else {
				Debug.LogWarning("! Login error: " + jsonO["http_status"]);
			}
		} else {
			// Register
			Debug.Log ("- Trying to register to event system");
			// Registration posts an empty form to "?user"; the new credentials come back in the
			// response.
			string url = getURL("user");

			WWWForm wwwForm = new WWWForm();
			HTTP.Request request = new HTTP.Request(url, wwwForm);
			request.Send();

			while (!request.isDone) {
				yield return new WaitForEndOfFrame();
			}

			if (request.exception != null) {
				Debug.LogWarning("! Cannot register user: " + request.exception);
				yield break;
			}

			HTTP.Response response = request.response;

			var jsonObject = Json.Deserialize(response.Text);
			if (jsonObject == null) {
				Debug.LogWarning("! Registration error: cannot intrepret response: " + response.Text);
				yield break;
			}
			if (!(jsonObject is IDictionary)) {
				Debug.LogWarning("! Registration error: cannot intrepret response: " + response.Text);
				yield break;
			}
			IDictionary jsonO = (IDictionary)jsonObject;
			// Registration expects 201, while login expects 200.
			if ((Int64)jsonO["http_status"] == 201) {
				isLoggedIn = true;
				Debug.Log("- Registration completed");
				eventUserData = new EventUserData();
				eventUserData.user_name = (string)jsonO["user_name"];
				eventUserData.user_passwd = (string)jsonO["user_passwd"];
				// Persisting the credentials makes loadUser return true on the next launch, so
				// that launch takes the login branch.
				saveUser();
				this.auth_token = (string)jsonO["auth_token"];
				this.access_id = (int)(Int64)jsonO["access_id"];
				if (OnRegisterCompleted != null) {
					OnRegisterCompleted();
				}
			} else {
				Debug.LogWarning("! Registration error: " + jsonO["http_status"]);
			}
		}
	}

	private void saveUser() {
		if (eventUserData == null) {
			Debug.LogWarning("! Event user is null, cannot save");
			return;
		}
		string savePath = "EventUserData";
		ESXMLSerializer.Serialize(savePath, eventUserData);
	}

	/// <summary>
	/// Returns true only when stored credentials exist; this choice routes registerOrLogin to login
	/// rather than registration.
	/// </summary>
	private bool loadUser() {
		string savePath = LocalSaveConfig.GetSavePath("EventUserData");
		if (ES2.Exists(savePath, LocalSaveConfig.ES2Config)) {
			eventUserData = ESXMLSerializer.Deserialize<EventUserData> ("EventUserData");
			return true;
		}
		return false;
	}

	private void saveEventSaves() {
		if (eventSaves == null) {
			Debug.LogWarning("! eventSaves is null, cannot save");
			return;
		}
		string savePath = "EventSave";
		ESXMLSerializer.Serialize(savePath, eventSaves);
	}

	/// <summary>
	/// When nothing is stored, creates and writes an empty list, so eventSaves is not null after
	/// this call.
	/// </summary>
	private List<EventSave> loadEventSaves() {
		string savePath = LocalSaveConfig.GetSavePath("EventSave");
		if (ES2.Exists(savePath, LocalSaveConfig.ES2Config)) {
			eventSaves = ESXMLSerializer.Deserialize<List<EventSave>> ("EventSave");
		} else {
			eventSaves = new List<EventSave>();
			ESXMLSerializer.Serialize("EventSave", eventSaves);
		}
		return eventSaves;
	}

	/// <summary>
	/// Sends a signed query for the current app's bundleID and version, turns the JSON array into
	/// eventDatas, and adds a save entry for each newly seen event.
	/// </summary>
	private IEnumerator fetchEvents() {
		if (!this.isLoggedIn) {
			yield return null;
		}
		// Sign URL
		Debug.Log ("- Trying to query events");
		string url = this.getURL("events", AppConfigController.GetCurrentAppConfig().bundleID, AppConfigController.GetCurrentAppConfig().version);
		// Signature: HMAC-SHA1 keyed with the ASCII bytes of auth_token over "GETevents" +
		// bundleID + version (the same values as in the URL path). BitConverter output such as
		// "3F-0A-…" becomes lowercase hex with no dashes, 40 characters.
		var hmac = new HMACSHA1();
		hmac.Key = Encoding.ASCII.GetBytes(this.auth_token);
		var stringToSign = "GETevents" + AppConfigController.GetCurrentAppConfig().bundleID + AppConfigController.GetCurrentAppConfig().version;
		var hashBytes = hmac.ComputeHash(Encoding.ASCII.GetBytes(stringToSign));
		var signature = BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLower();
		
		// Start GET request
		HTTP.Request request = new HTTP.Request("GET", url);
		// Sent as, for example, "DCCS 42:3f0a…", that is access_id, a colon, then the signature.
		request.SetHeader("Authorization", "DCCS " + this.access_id + ":" + signature);
		request.Send();

		while (!request.isDone) {
			yield return new WaitForEndOfFrame();
		}

		if (request.exception != null) {
			Debug.LogWarning("Event query failed: " + request.exception);
			yield return null;
			yield break;
		}
		
		Debug.Log ("- Event query sent");
		HTTP.Response response = request.response;
		
		var jsonObject = Json.Deserialize(response.Text);
		// A JSON object carries an "error" field; a JSON array is the event list; anything else,
		// including unparsable text, is only logged.
		if (jsonObject is IDictionary) {
			var error = (string)((IDictionary)jsonObject)["error"];
			Debug.LogWarning("! Eveny query failed: " + error);
		} else if (jsonObject is IList) {
			Debug.Log ("- Event query completed");
			eventDatas = new List<EventData>();
			IList jsonO = (IList)jsonObject;
			foreach(var msg in jsonO) {
				IDictionary m = (IDictionary)msg;
				EventData eventData = new EventData();
				// Each cast assumes the server's types; a mismatch throws and ends the coroutine
				// partway through the list. "now" is the server's time, used later for the
				// active-window check.
				eventData.event_id = (int)(Int64)m["event_id"];
				eventData.start_date = DateTime.Parse((string)m["start_date"]);
				eventData.end_date = DateTime.Parse((string)m["end_date"]);
				eventData.now = DateTime.Parse((string)m["now"]);
				eventData.repeats = (string)m["repeats"];
				eventData.priority = (int)(Int64)m["priority"];
				eventData.type = (string)m["type"];
				eventData.eventConfigData.default_lang = (string)(((IDictionary)m["config"])["default_lang"]);
				eventData.eventConfigData.delete = (int)(Int64)(((IDictionary)m["config"])["delete"]);
				eventData.eventConfigData.disable = (int)(Int64)(((IDictionary)m["config"])["disable"]);
				// Configs
				string[] systemLanguages = Enum.GetNames(typeof(SystemLanguage));
				foreach(string sl in systemLanguages) {
					if (((IDictionary)m["config"]).Contains(sl)) {
						EventBannerData ebData = new EventBannerData();
						ebData.language = sl;
						ebData.imgsd = (string) (((IDictionary)((IDictionary)m["config"])[sl])["imgsd"]);
						ebData.imghd = (string) (((IDictionary)((IDictionary)m["config"])[sl])["imghd"]);
						ebData.linkurl = (string) (((IDictionary)((IDictionary)m["config"])[sl])["linkurl"]);
						eventData.eventConfigData.eventBannerDatas.Add(sl, ebData);
					}
				}
				// If default_lang is not among the enum names, it is looked up directly; if it is
				// absent there too, the event is kept without a default banner.
				string defaultLang = eventData.eventConfigData.default_lang;
				if (!eventData.eventConfigData.eventBannerDatas.ContainsKey(defaultLang)) {
					IDictionary config = (IDictionary)(((IDictionary)m["config"])[defaultLang]);
					if (config != null) {
						EventBannerData ebData = new EventBannerData();
						ebData.language = defaultLang;
						ebData.imgsd = (string) (config["imgsd"]);
						ebData.imghd = (string) (config["imghd"]);
						ebData.linkurl = (string) (config["linkurl"]);
						eventData.eventConfigData.eventBannerDatas.Add(defaultLang, ebData);
					} else {
						Debug.LogWarning("! No default language setting is found from event response");
					}
				}
				eventDatas.Add(eventData);
				// Check local save
				bool isSaved = false;
				// An event seen for the first time gets a save entry with a zero count, and all
				// saves are written at once, once per new event.
				foreach (EventSave eSave in eventSaves) {
					if (eSave.event_id == eventData.event_id) {
						isSaved = true;
					}
				}
				if (!isSaved) {
					EventSave eventSave = new EventSave();
					eventSave.event_id = eventData.event_id;
					eventSaves.Add(eventSave);
					saveEventSaves();
				}
			}
			// Raised after the whole array is processed, including an empty one.
			if (OnQueryCompleted != null) {
				OnQueryCompleted();
			}
		} else {
			Debug.LogWarning("! Event query failed: cannot intrepret response: " + response.Text);
		}
	}

	/// <summary>
	/// Picks at most one banner. Events whose server "now" lies outside start_date..end_date are
	/// skipped. A numeric repeats caps the show count: "3" allows showing while shownCount is 0, 1
	/// or 2. A non-numeric repeats allows one show. Among candidates the smallest priority number
	/// wins, and ties keep the earlier event.
	/// </summary>
	public void loadEventBanner() {
		if (eventDatas == null || !this.isLoggedIn) {
			return;
		}
		Debug.Log ("- Seeking event banner to show");
		string language = Application.systemLanguage.ToString();
		EventData targetEventData = null;
		EventSave targetEventSave = null;
		foreach (EventData ed in eventDatas) {
			string eventLanguage = Application.systemLanguage.ToString();
			if (ed.now < ed.start_date || ed.now > ed.end_date) {
				continue;
			}
			foreach (EventSave es in eventSaves) {
				if (es.event_id != ed.event_id) {
					continue;
				}
				int maxCount;
				if (int.TryParse(ed.repeats, out maxCount)) {
					if (es.shownCount >= maxCount) {
						break;
					}
				} else if (es.shownCount > 0) {
					break;
				}
				bool valid = true;
				// Language fallback: first the device language, then default_lang; if neither has
				// a banner, a failure is dispatched and the event is skipped.
				if (!ed.eventConfigData.eventBannerDatas.ContainsKey(eventLanguage)) {
					if (ed.eventConfigData.eventBannerDatas.ContainsKey(ed.eventConfigData.default_lang)) {
						eventLanguage = ed.eventConfigData.default_lang;
					} else {
						valid = false;
						this.dispatchFailMsg("Language setting error");
					}
				} 
				if (valid) {
					if (targetEventData == null || targetEventData.priority > ed.priority) {
						targetEventData = ed;
						targetEventSave = es;
						language = eventLanguage;
					}
				}
			}
		}
		if (targetEventData != null) {
			// Passes the HD image URL together with the matching save entry, so the count changes
			// only after the download result is known.
			StartCoroutine(loadTexture (targetEventSave, targetEventData, targetEventData.eventConfigData.eventBannerDatas[language].imghd, targetEventData.eventConfigData.eventBannerDatas[language].linkurl));
		}
	}

	/// <summary>
	/// Only a successful download increments shownCount and persists the saves before raising
	/// OnEventBannerLoadCompleted, so a failed download does not use up a show.
	/// </summary>
	private IEnumerator loadTexture(EventSave eventSave, EventData eventData, string bannerURL, string bannerLinkTo) {
		Debug.Log ("- Try to load event texture: " + eventSave.event_id);
		WWW www = new WWW(bannerURL);
        yield return www;
        if (www.error != null) {
        	this.dispatchFailMsg(www.error);
        } else {
        	if (eventSave != null) {
		        Debug.Log ("- Successfully loaded event texture: " + eventSave.event_id);
		        eventSave.shownCount++;
				this.saveEventSaves();
				if (OnEventBannerLoadCompleted != null) {
        			OnEventBannerLoadCompleted(www.texture, bannerLinkTo);
				}
        	}
        }
	}

	private void dispatchFailMsg(string error) {
		Debug.Log ("- Banner loading error: " + error);
		if (OnEventBannerLoadFailed != null) {
			OnEventBannerLoadFailed(error);
		}
	}

	/// <summary>
	/// For example, getURL("events", "com.x", "1.0") yields prefix + "?events/com.x/1.0";
	/// parameters are appended as they are, without escaping.
	/// </summary>
	private string getURL(string method, params string[] parameters) {
		string url = this.apiURLPrefix + "?" + method;
		if (parameters != null && parameters.Length > 0) {
			for (int i=0; i<parameters.Length; i++) {
				url += "/" + parameters[i];
			}
		}
		return url;
	}
}
