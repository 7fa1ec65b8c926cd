/*
 * Holds per-app settings entered in the inspector and turns them into lookup dictionaries. Awake
 * builds GameCharSceneMaps keyed by bundleID. Start then selects the entry for the current app's
 * bundleID and fills PricingMaps and missionAchievementMaps from it, so the getters work only
 * after Start. Duplicate keys keep the first entry and log a warning, and lookups of missing keys
 * throw KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class GameCharSceneInfo{
	public enum GameControlType { SWIPE, BUTTON }
	public string bundleID;
	public PlayerController.playerCharacters ownedChar;
	public string gameScene;
	public List<CharPricingInfo> charPricing;
	public GameControlType gameControlType;
	public List<MissionAchievement> missionAchievementList;
	public string leaderBoardID;
	public bool canContinue;
	public bool canGooglePlayServices;
}

[System.Serializable]
public class CharPricingInfo{
	public PlayerController.playerCharacters charType;
	public int price;
}
[System.Serializable]
public class MissionAchievement{
	public MissionsController.MissionList missionKey;
	public string missionGoogleKey;
}


public class GameCharSceneSetting : MonoBehaviour {

	public List<GameCharSceneInfo> GameCharSceneInfoList;
	
	public Dictionary<string, GameCharSceneInfo> GameCharSceneMaps = new Dictionary<string, GameCharSceneInfo>();
	public Dictionary<PlayerController.playerCharacters, int> PricingMaps = new Dictionary<PlayerController.playerCharacters, int>();
	public Dictionary<MissionsController.MissionList, string> missionAchievementMaps = new Dictionary<MissionsController.MissionList, string>();
		
	GameCharSceneInfo currentGameCharSceneInfo;
	
	private static GameCharSceneSetting _Instance;
	
	// Use this for initialization
	void Awake () {
		// DestroyImmediate(this) removes only this component; the duplicate's GameObject remains.
		if(FindObjectsOfType(typeof(GameCharSceneSetting)).Length > 1){
			DestroyImmediate(this);
			Debug.Log("Double GameCharSceneSetting");
			return;
		}
		_Instance = this;
		DontDestroyOnLoad(this.gameObject);
		
		init();
	}
	
	public static GameCharSceneSetting GetGameCharSceneSetting(){
		return _Instance;
	}
	
	void Start(){
		initCurrentGameCharSceneInfo();
		initAchievementList();
	}
	
	void initCurrentGameCharSceneInfo(){
		// Throws KeyNotFoundException when the current bundleID has no configured entry.
		currentGameCharSceneInfo = GameCharSceneMaps[AppConfigController.GetCurrentAppConfig().bundleID];
		for(int i=0;i<currentGameCharSceneInfo.charPricing.Count;i++){
			if(!PricingMaps.ContainsKey(currentGameCharSceneInfo.charPricing[i].charType)){
				PricingMaps.Add(currentGameCharSceneInfo.charPricing[i].charType, currentGameCharSceneInfo.charPricing[i].price);
			}else{
				Debug.LogWarning("Repeated char pricing");
			}
		}
	}
	
	private void init(){
		for(int i=0;i<GameCharSceneInfoList.Count;i++){
			if(!GameCharSceneMaps.ContainsKey(GameCharSceneInfoList[i].bundleID)){
				GameCharSceneMaps.Add(GameCharSceneInfoList[i].bundleID, GameCharSceneInfoList[i]);
			}else{
				Debug.LogWarning("Repeated Bundle ID");
			}
		}
	}
	
	private void initAchievementList(){
		// Looks up the same bundleID entry again, so it fails in the same way when that entry is
		// missing.
		List<MissionAchievement> miaList = GameCharSceneMaps[AppConfigController.GetCurrentAppConfig().bundleID].missionAchievementList;
		for(int i=0;i<miaList.Count;i++){
			if(!missionAchievementMaps.ContainsKey(miaList[i].missionKey)){
				missionAchievementMaps.Add(miaList[i].missionKey,miaList[i].missionGoogleKey);
			}else{
				Debug.LogWarning("Repeated mission Key");
			}
		}
	}
	
	public GameCharSceneInfo getGameCharSceneInfo(){
		return currentGameCharSceneInfo;
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for a character with no price in the current app's entry.
	/// </summary>
	public int getCharPricing(PlayerController.playerCharacters pp){
		return PricingMaps[pp];
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for a mission with no achievement key configured.
	/// </summary>
	public string getAchievementGoogleKey(MissionsController.MissionList ml){
		return missionAchievementMaps[ml];
	}
}
