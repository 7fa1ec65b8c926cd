using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scenes in code, as the engine would load them from its scene files. Engine
/// scenes are not written: blank objects stand for the art, and a few values stand for what a
/// scene file holds.
/// </summary>
public static partial class Scenes
{
	/// <summary>The events API the game registers with (--events-api).</summary>
	public static string eventsApi;

	/// <summary>Whether a death asks a question to continue (--question-continue).</summary>
	public static bool questionContinue;

	public static void Build(string name)
	{
		switch (name)
		{
			case "Init": BuildInit(); break;
			case "Game": BuildGame(); break;
			case "Test_Pool": BuildTestPool(); break;
			default: Debug.LogError("No scene named " + name); break;
		}
	}

	private static void BuildInit()
	{
		GameCharSceneSetting setting = Make("GameCharSceneSetting", null).AddComponent<GameCharSceneSetting>();
		GameCharSceneInfo info = new GameCharSceneInfo
		{
			bundleID = AppConfigController.GetCurrentAppConfig().bundleID,
			ownedChar = PlayerController.playerCharacters.penguin,
			gameScene = "Game",
			charPricing = new List<CharPricingInfo>(),
			gameControlType = GameCharSceneInfo.GameControlType.SWIPE,
			missionAchievementList = new List<MissionAchievement>(),
			leaderBoardID = "leaderboard_high_score",
			canContinue = true,
			canGooglePlayServices = true,
		};
		int price = 0;
		foreach (PlayerController.playerCharacters c in Enum.GetValues(typeof(PlayerController.playerCharacters)))
		{
			info.charPricing.Add(new CharPricingInfo { charType = c, price = price });
			price += 5000;
		}
		foreach (MissionsController.MissionList m in Enum.GetValues(typeof(MissionsController.MissionList)))
			if (m != MissionsController.MissionList.NONE)
				info.missionAchievementList.Add(new MissionAchievement { missionKey = m, missionGoogleKey = "achievement_" + m });
		setting.GameCharSceneInfoList = new List<GameCharSceneInfo> { info };

		Make("GoogleGameController", null).AddComponent<GoogleGameController>();
		// The Facebook app the game is registered as: its scores carry the app's namespace.
		Facebook.instance.appNamespace = AppConfigController.GetCurrentAppConfig().facebookNamespace;
		Make("FBLeaderboardController", null).AddComponent<FBLeaderboardController>();
		EventSystemController events = Make("EventSystemController", null).AddComponent<EventSystemController>();
		if (eventsApi != null) events.apiURLPrefix = eventsApi;
		Make("InitController", null).AddComponent<InitController>();
	}

	private static void BuildTestPool()
	{
		GameObject prefab = Make("PoolItem", null);
		Engine.MakeAsset(prefab);
		Make("Test_Pool", null).AddComponent<Test_Pool>().prefab = prefab;
	}

	// ================= helpers =================

	public static GameObject Make(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	/// <summary>A game script on a new object, with the sound source the scripts use.</summary>
	public static T Add<T>(string name, GameObject parent) where T : Component
	{
		GameObject go = Make(name, parent);
		go.AddComponent<AudioSource>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Gives the named still-empty public fields of a script (all of them when none are named) a
	/// blank object of their type, made under the given parent: objects, engine and NGUI
	/// components, and assets such as clips and materials. Fields of the game's own types are
	/// wired by hand.
	/// </summary>
	public static void Fill(Component owner, GameObject parent, params string[] names)
	{
		foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (names.Length > 0 && Array.IndexOf(names, f.Name) < 0) continue;
			object value = f.GetValue(owner);
			if (value is UnityEngine.Object o ? (bool)o : value != null) continue;
			Type type = f.FieldType;
			object blank = null;
			if (IsEngineType(type)) blank = Blank(type, f.Name, parent ?? owner.gameObject);
			else if (type.IsArray && IsEngineType(type.GetElementType()))
			{
				Array array = Array.CreateInstance(type.GetElementType(), 1);
				array.SetValue(Blank(type.GetElementType(), f.Name, parent ?? owner.gameObject), 0);
				blank = array;
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && IsEngineType(type.GetGenericArguments()[0]))
			{
				IList list = (IList)Activator.CreateInstance(type);
				list.Add(Blank(type.GetGenericArguments()[0], f.Name + "_0", parent ?? owner.gameObject));
				blank = list;
			}
			if (blank != null) f.SetValue(owner, blank);
		}
	}

	private static bool IsEngineType(Type type)
	{
		return typeof(UnityEngine.Object).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract;
	}

	public static object Blank(Type type, string name, GameObject parent)
	{
		if (type == typeof(GameObject)) return Make(name, parent);
		if (type == typeof(Transform)) return Make(name, parent).transform;
		if (typeof(Component).IsAssignableFrom(type))
		{
			GameObject go = Make(name, parent);
			Component c = go.AddComponent(type);
			if (c is UILabel) go.AddComponent<UILocalizeWithFont>();
			return c;
		}
		UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, type == typeof(Texture2D) ? new object[] { 2, 2 } : new object[0]);
		asset.name = name;
		return asset;
	}

	public static UILabel Label(string name, GameObject parent)
	{
		return (UILabel)Blank(typeof(UILabel), name, parent);
	}

	/// <summary>A menu button: a GuiEvents named after its event.</summary>
	public static GuiEvents Button(GuiEvents.GuiEventType type, GameObject parent)
	{
		GuiEvents button = Add<GuiEvents>(type.ToString(), parent);
		button.guiEventType = type;
		return button;
	}

	/// <summary>A button that sends a message to a target, as NGUI's UIButtonMessage does.</summary>
	public static UIButtonMessage MessageButton(string name, GameObject parent, GameObject target, string functionName)
	{
		UIButtonMessage button = Make(name, parent).AddComponent<UIButtonMessage>();
		button.target = target;
		button.functionName = functionName;
		return button;
	}

	/// <summary>
	/// A dialog's display and hide tweens: one tween target, so the last played wins, and each
	/// calls its GameController method back when it ends.
	/// </summary>
	public static DialogInfo Dialog(string name, GameObject parent, GameObject receiver, string onDisplayed, string onHidden)
	{
		DialogInfo info = Make("Dialog_" + name, parent).AddComponent<DialogInfo>();
		TweenScale tween = info.gameObject.AddComponent<TweenScale>();
		tween.duration = 0.3f;
		tween.enabled = false;
		info.uib_Display = Tween(info.gameObject, "Display", receiver, onDisplayed);
		info.uib_Hide = Tween(info.gameObject, "Hide", receiver, onHidden);
		return info;
	}

	private static UIButtonTween Tween(GameObject target, string name, GameObject receiver, string callback)
	{
		UIButtonTween tween = Make(name, target).AddComponent<UIButtonTween>();
		tween.tweenTarget = target;
		tween.eventReceiver = receiver;
		tween.callWhenFinished = callback;
		return tween;
	}

	/// <summary>Builds a prefab: made, filled, then kept out of the scene.</summary>
	public static GameObject Prefab(string name, Action<GameObject> build)
	{
		GameObject go = Make(name, null);
		build(go);
		return Engine.MakeAsset(go);
	}
}
