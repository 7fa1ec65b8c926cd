/*
 * Store row that sells consumable utilities: each affordable click takes a fixed price and adds
 * one unit to a PlayerData count, with no upper limit. Update refreshes the price, description
 * keys and owned quantity every frame while active. OnClick either buys or raises
 * OnPurchaseStoreNotEnoughCoins, and a purchase also raises OnUtilUpgraded with the type bought.
 */
using UnityEngine;
using Prime31;

public class StoreUtil : MonoBehaviour {
	
	/// <summary>
	/// Static events, so a listener hears every utility row; OnUtilUpgraded fires after the count
	/// has been raised.
	/// </summary>
	public static event System.Action<UtilityType> OnUtilUpgraded;
	public static event System.Action OnPurchaseStoreNotEnoughCoins;
	
	public enum UtilityType { Resurrect, Ahead1000, Ahead2500 }

	public UtilityType utilityType;
	
	public UILabel costLabel;
	public UILabel descLabel1;
	public UILabel descLabel2;
	public UILabel quantity;
	
	public AudioClip audioChing;
	
	UILocalizeWithFont _UIlocalize_desc1;
	UILocalizeWithFont _UIlocalize_desc2;

	void Start () {
		// Volume is read from settings only once here, in Start.
		audio.volume = PlayerData.settingsSoundVolume;
		_UIlocalize_desc1 = descLabel1.GetComponent<UILocalizeWithFont>();
		_UIlocalize_desc2 = descLabel2.GetComponent<UILocalizeWithFont>();
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.gameObject.active){
			// D4 pads prices to four digits, so 1000 shows as 1000 and 15000 keeps all five.
			costLabel.text = getRequiredCoinsForUpgrade().ToString("D4");
			setDescription();
		}
	}

	void OnClick () {
		int coins = PlayerData.availableCoins;
		int requiredCoins = getRequiredCoinsForUpgrade();
		
		if(requiredCoins > coins){
			if(OnPurchaseStoreNotEnoughCoins != null){
				OnPurchaseStoreNotEnoughCoins();
			}
			// flurry analytics event logging
			FlurryController.LogEvent("Not Enough Coins", "From Store Utility", utilityType.ToString());
			
		}else{
			audio.clip = audioChing;
			audio.Play();
			PlayerData.availableCoins -= requiredCoins;
			Upgrade();
		}
		
	}

	/// <summary>
	/// Logs the purchase first, then adds one unit to the matching count with no cap, then notifies
	/// listeners.
	/// </summary>
	void Upgrade(){
		// flurry analytics event logging
		FlurryController.LogEvent("Utility Upgrade",  "Type", utilityType.ToString());
					
		if(utilityType == UtilityType.Resurrect){
			PlayerData.utilsResurrect ++;
		}
		if(utilityType == UtilityType.Ahead1000){
			PlayerData.utilsAhead1000 ++;
		}
		if(utilityType == UtilityType.Ahead2500){
			PlayerData.utilsAhead2500 ++;
		}
		
		if(OnUtilUpgraded != null){
			OnUtilUpgraded(utilityType);
		}
	}
	
	/// <summary>
	/// Fixed price per type (Resurrect 3000, Ahead1000 1000, Ahead2500 15000) that does not rise
	/// with the quantity owned.
	/// </summary>
	int getRequiredCoinsForUpgrade(){
		
		if(utilityType == UtilityType.Resurrect){
			return 3000;
		}
		if(utilityType == UtilityType.Ahead1000){
			return 1000;
		}
		if(utilityType == UtilityType.Ahead2500){
			return 15000;
		}
		
		return 0;
	}

	private void setDescription(){
		
		switch(utilityType){
			case UtilityType.Resurrect:
				_UIlocalize_desc1.key	= "Resurrect";
				_UIlocalize_desc2.key 	= "resurrect_desc";
				// d2 pads the owned count: 3 shows as 03, 120 as 120.
				quantity.text			= PlayerData.utilsResurrect.ToString("d2");
				break;
			case UtilityType.Ahead1000:
				_UIlocalize_desc1.key	= "Ahead 400m";
				_UIlocalize_desc2.key 	= "boost_400_desc";
				quantity.text			= PlayerData.utilsAhead1000.ToString("d2");
				break;
			case UtilityType.Ahead2500:
				_UIlocalize_desc1.key	= "Ahead 800m";
				_UIlocalize_desc2.key 	= "boost_800_desc";
				quantity.text			= PlayerData.utilsAhead2500.ToString("d2");
				break;
		}
		_UIlocalize_desc1.Localize();
		_UIlocalize_desc2.Localize();
	}
}
