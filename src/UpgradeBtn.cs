/*
 * Button that forwards a click to its UpgradeBtnController by upgradeBtnType, logging an analytics
 * event, then plays its own clip.
 */
using UnityEngine;

public class UpgradeBtn : MonoBehaviour {

	public UpgradeBtnController upgradeBtnController;
	
	public enum UpgradeBtnType { Upgrade, Enable, Info }
	
	public UpgradeBtnType upgradeBtnType;
	
	public AudioClip audioClip;
	
	void OnEnable(){
		// Volume is reread from settings each time the button is enabled.
		audio.volume = PlayerData.settingsSoundVolume;
	}

	void OnClick () {
		
		switch(upgradeBtnType){
			
			case UpgradeBtnType.Enable:
				FlurryController.LogEvent("@ Clicked Enable/Disable Char Item");
				upgradeBtnController.equipItem();
				break;
			case UpgradeBtnType.Upgrade:
				FlurryController.LogEvent("@ Clicked Upgrade Char Item");
				upgradeBtnController.upgradeItem();
				break;
			case UpgradeBtnType.Info:
				FlurryController.LogEvent("@ Clicked Item Info");
				upgradeBtnController.showInfoDesc();
				break;
		}
		
		
		// Stop before Play restarts the clip from the start on rapid clicks; with no clip assigned
		// nothing plays.
		audio.clip = audioClip;
		if(audio.clip != null){
			audio.Stop();
			audio.Play();
		}
		
	}
}
