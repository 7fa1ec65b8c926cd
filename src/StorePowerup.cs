/*
 * Store row that shows and sells upgrades for one powerup type, whose level from 0 to 5 lives in a
 * PlayerData counter chosen by powerupType. Start caches five level-indicator children and two
 * localizers. Every frame while active, Update redraws the indicators, the next upgrade cost and
 * the description from that level. OnClick either charges coins and calls Upgrade, or raises
 * OnPurchasePowerUpNotEnoughCoins when coins fall short. The static getters map GameController's
 * powerup levels, not PlayerData's, to distance or duration values.
 */
using UnityEngine;

public class StorePowerup : MonoBehaviour {
	
	/// <summary>
	/// Raised with no arguments when a click finds the cost above the available coins; it is
	/// static, so one subscription hears every powerup row.
	/// </summary>
	public static event System.Action OnPurchasePowerUpNotEnoughCoins;
	
	/// <summary>
	/// Selects which PlayerData counter, cost and description keys this row uses.
	/// </summary>
	public PowerupsController.PowerupType powerupType;
	public UILabel costLabel;
	public UILabel currentDescLabel;
	public UILabel upgradeDescLabel;
	/// <summary>
	/// One indicator per level; Start finds them as children named power1_B to power5_B, so those
	/// children must exist for the .gameObject access to succeed.
	/// </summary>
	GameObject _power1;
	GameObject _power2;
	GameObject _power3;
	GameObject _power4;
	GameObject _power5;
	
	/// <summary>
	/// Localizers on the two description labels; each label needs a UILocalizeWithFont component,
	/// and setDescription rewrites their keys every frame.
	/// </summary>
	UILocalizeWithFont _UIlocalize_currentDesc;
	UILocalizeWithFont _UIlocalize_upgradeDesc;
	
	public AudioClip audioChing;

	
	void Start () {
	
		_power1 		= transform.FindChild("power1_B").gameObject;
		_power2 		= transform.FindChild("power2_B").gameObject;
		_power3 		= transform.FindChild("power3_B").gameObject;
		_power4 		= transform.FindChild("power4_B").gameObject;
		_power5 		= transform.FindChild("power5_B").gameObject;
		
		_UIlocalize_currentDesc	= currentDescLabel.GetComponent<UILocalizeWithFont>();
		_UIlocalize_upgradeDesc = upgradeDescLabel.GetComponent<UILocalizeWithFont>();
		
	}
	
	void OnEnable(){
		// Volume is reread from settings each time the row is enabled, so a change made while it
		// was hidden applies on the next show.
		audio.volume = PlayerData.settingsSoundVolume;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(transform.gameObject.active){
		
			int curLvl 	= getPowerupLevel();
			
			// Indicator n lights when the level exceeds n-1: at level 3 the first three are on and
			// the last two off.
			_power1.SetActiveRecursively(curLvl > 0);
			_power2.SetActiveRecursively(curLvl > 1);
			_power3.SetActiveRecursively(curLvl > 2);
			_power4.SetActiveRecursively(curLvl > 3);
			_power5.SetActiveRecursively(curLvl > 4);
			
			// D4 pads to at least four digits: 1000 shows as 1000, the max-level cost 0 as 0000,
			// and 18000 keeps all five digits.
			costLabel.text = getRequiredCoinsForUpgrade().ToString("D4");
			setDescription();
		}
	}
	
	void OnClick () {
		
		int coins = PlayerData.availableCoins;
		int requiredCoins = getRequiredCoinsForUpgrade();
		int curLvl = getPowerupLevel();
		
		// No upgrade possible already on max lvl, -> return
		if(curLvl == 5){
			return;
		}
		
		// Not enough coins: nothing is deducted; listeners get the event and an analytics event
		// records type and level, e.g. Magnet_2.
		if(requiredCoins > coins){
			if(OnPurchasePowerUpNotEnoughCoins != null){
				OnPurchasePowerUpNotEnoughCoins();
			}
			// flurry analytics event logging
			FlurryController.LogEvent("Not Enough Coins", "From Store PowerUp upgrade", (powerupType.ToString() +"_"+ curLvl.ToString()));
		}else{
			audio.clip = audioChing;
			audio.Play();
			// Coins are taken before Upgrade runs; since OnClick already returned at level 5,
			// Upgrade's own cap of 5 is not hit from here.
			PlayerData.availableCoins -= requiredCoins;
			Upgrade();
		}
		
	}
	
	/// <summary>
	/// Reads the stored level for powerupType from PlayerData; a type not listed here yields 0.
	/// </summary>
	int getPowerupLevel(){
		
		if(powerupType == PowerupsController.PowerupType.Magnet){
			return PlayerData.powerupMagnet;
		}
		else if(powerupType == PowerupsController.PowerupType.MegaCoin){
			return PlayerData.powerupMegaCoin;
		}
		else if(powerupType == PowerupsController.PowerupType.Invisible){
			return PlayerData.powerupInvisibility;
		}
		else if(powerupType == PowerupsController.PowerupType.Boost){
			return PlayerData.powerupBoost;
		}
		else if(powerupType == PowerupsController.PowerupType.CoinValue){
			return PlayerData.powerupCoinValues;
		}
		return 0;
	}
	
	/// <summary>
	/// Raises the matching PlayerData counter by one, stopping at 5, and logs the new level; a type
	/// not listed changes nothing.
	/// </summary>
	void Upgrade(){
		
		// flurry analytics event logging
		if(powerupType == PowerupsController.PowerupType.Magnet){
			if(PlayerData.powerupMagnet < 5){
				PlayerData.powerupMagnet ++;
				FlurryController.LogEvent("Powerup Upgrade - "+ powerupType.ToString() +" (since v1.1.1)", "level", PlayerData.powerupMagnet.ToString());
			}
			
		}
		if(powerupType == PowerupsController.PowerupType.MegaCoin){
			if(PlayerData.powerupMegaCoin < 5){
				PlayerData.powerupMegaCoin ++;
				FlurryController.LogEvent("Powerup Upgrade - "+ powerupType.ToString() +" (since v1.1.1)", "level", PlayerData.powerupMegaCoin.ToString());
			}
		}
		if(powerupType == PowerupsController.PowerupType.Invisible){
			if(PlayerData.powerupInvisibility < 5){
				PlayerData.powerupInvisibility ++;
				FlurryController.LogEvent("Powerup Upgrade - "+ powerupType.ToString() +" (since v1.1.1)", "level", PlayerData.powerupInvisibility.ToString());
			}
		}
		if(powerupType == PowerupsController.PowerupType.Boost){
			if(PlayerData.powerupBoost < 5){
				PlayerData.powerupBoost ++;
				FlurryController.LogEvent("Powerup Upgrade - "+ powerupType.ToString() +" (since v1.1.1)", "level", PlayerData.powerupBoost.ToString());
			}
		}
		if(powerupType == PowerupsController.PowerupType.CoinValue){
			if(PlayerData.powerupCoinValues < 5){
				PlayerData.powerupCoinValues ++;
				FlurryController.LogEvent("Powerup Upgrade - "+ powerupType.ToString() +" (since v1.1.1)", "level", PlayerData.powerupCoinValues.ToString());
			}
		}
	}
	
	/// <summary>
	/// Cost of the next level, shared by every listed type: 1000, 3000, 6000, 12000 and 18000 from
	/// levels 0 to 4, so reaching level 5 costs 40000 in total; level 5 and any other value return
	/// 0.
	/// </summary>
	int getRequiredCoinsForUpgrade(){
		int curLvl 	= getPowerupLevel();
		
		switch(powerupType){
			case PowerupsController.PowerupType.Boost:
			case PowerupsController.PowerupType.Invisible:
			case PowerupsController.PowerupType.Magnet:
			case PowerupsController.PowerupType.MegaCoin:
			case PowerupsController.PowerupType.CoinValue:
				if(curLvl == 0){
					return 1000;
				}else if(curLvl == 1){
					return 3000;
				}else if(curLvl == 2){
					return 6000;
				}else if(curLvl == 3){
					return 12000;
				}else if(curLvl == 4){
					return 18000;
				}else if(curLvl == 5){
					return 0;
				}
				break;
				
		}
		return 0;
	}
	
	/// <summary>
	/// Chooses localization keys for the current effect and for the next upgrade by type and level,
	/// then localizes both; level 0 uses a title key with an unlock key, and level 5 pairs the top
	/// effect with Maximum.
	/// </summary>
	private void setDescription(){
		int curLvl 	= getPowerupLevel();
		
		switch(powerupType){
			case PowerupsController.PowerupType.Magnet:
				if(curLvl == 0){
					_UIlocalize_currentDesc.key = "Coin Magnet";
					_UIlocalize_upgradeDesc.key = "magnet_unlock";
				}
				if(curLvl == 1){
					_UIlocalize_currentDesc.key = "magnet_100";
					_UIlocalize_upgradeDesc.key = "upgrade_250m";
				}
				if(curLvl == 2){
					_UIlocalize_currentDesc.key = "magnet_250";
					_UIlocalize_upgradeDesc.key = "upgrade_2x";
				}
				if(curLvl == 3){
					_UIlocalize_currentDesc.key = "magnet_250_2x";
					_UIlocalize_upgradeDesc.key = "upgrade_450m";
				}
				if(curLvl == 4){
					_UIlocalize_currentDesc.key = "magnet_450_2x";
					_UIlocalize_upgradeDesc.key = "upgrade_3x";
				}
				if(curLvl == 5){
					_UIlocalize_currentDesc.key = "magnet_450_3x";
					_UIlocalize_upgradeDesc.key = "Maximum";
				}
				break;
			case PowerupsController.PowerupType.MegaCoin:
				if(curLvl == 0){
					_UIlocalize_currentDesc.key = "Bonus Coin";
					_UIlocalize_upgradeDesc.key = "bonus_unlock";
				}
				if(curLvl == 1){
					_UIlocalize_currentDesc.key = "bonus_50";
					_UIlocalize_upgradeDesc.key = "upgrade_75c";
				}
				if(curLvl == 2){
					_UIlocalize_currentDesc.key = "bonus_75";
					_UIlocalize_upgradeDesc.key = "upgrade_100c";
				}
				if(curLvl == 3){
					_UIlocalize_currentDesc.key = "bonus_100";
					_UIlocalize_upgradeDesc.key = "upgrade_125c";
				}
				if(curLvl == 4){
					_UIlocalize_currentDesc.key = "bonus_125";
					_UIlocalize_upgradeDesc.key = "upgrade_150c";
				}
				if(curLvl == 5){
					_UIlocalize_currentDesc.key = "bonus_150";
					_UIlocalize_upgradeDesc.key = "Maximum";
				}
				break;
			case PowerupsController.PowerupType.Invisible:
				if(curLvl == 0){
					_UIlocalize_currentDesc.key = "Invisibility";
					_UIlocalize_upgradeDesc.key = "invisibility_unlock";
				}
				if(curLvl == 1){
					_UIlocalize_currentDesc.key = "invisibility_150";
					_UIlocalize_upgradeDesc.key = "upgrade_250m";
				}
				if(curLvl == 2){
					_UIlocalize_currentDesc.key = "invisibility_250";
					_UIlocalize_upgradeDesc.key = "upgrade_350m";
				}
				if(curLvl == 3){
					_UIlocalize_currentDesc.key = "invisibility_350";
					_UIlocalize_upgradeDesc.key = "upgrade_450m";
				}
				if(curLvl == 4){
					_UIlocalize_currentDesc.key = "invisibility_450";
					_UIlocalize_upgradeDesc.key = "upgrade_600m";
				}
				if(curLvl == 5){
					_UIlocalize_currentDesc.key = "invisibility_600";
					_UIlocalize_upgradeDesc.key = "Maximum";
				}
				break;
			case PowerupsController.PowerupType.Boost:
				if(curLvl == 0){
					_UIlocalize_currentDesc.key = "Flying Boost";
					_UIlocalize_upgradeDesc.key = "flying_unlock";
				}
				if(curLvl == 1){
					_UIlocalize_currentDesc.key = "flying_150";
					_UIlocalize_upgradeDesc.key = "upgrade_250m";
				}
				if(curLvl == 2){
					_UIlocalize_currentDesc.key = "flying_250";
					_UIlocalize_upgradeDesc.key = "upgrade_350m";
				}
				if(curLvl == 3){
					_UIlocalize_currentDesc.key = "flying_350";
					_UIlocalize_upgradeDesc.key = "upgrade_450m";
				}
				if(curLvl == 4){
					_UIlocalize_currentDesc.key = "flying_450";
					_UIlocalize_upgradeDesc.key = "upgrade_600m";
				}
				if(curLvl == 5){
					_UIlocalize_currentDesc.key = "flying_600";
					_UIlocalize_upgradeDesc.key = "Maximum";
				}
				break;
			// Each CoinValue upgrade key carries the values of the next level's current key, e.g.
			// level 2 offers upgrade_3x_3000m and level 3 shows coin_3x_3000.
			case PowerupsController.PowerupType.CoinValue:
				if(curLvl == 0){
					_UIlocalize_currentDesc.key = "Coin Value";
					_UIlocalize_upgradeDesc.key = "coin_unlock";
				}
				if(curLvl == 1){
					_UIlocalize_currentDesc.key = "coin_2x_1500";
					_UIlocalize_upgradeDesc.key = "upgrade_2x_1000m";
				}
				if(curLvl == 2){
					_UIlocalize_currentDesc.key = "coin_2x_1000";
					_UIlocalize_upgradeDesc.key = "upgrade_3x_3000m";
				}
				if(curLvl == 3){
					_UIlocalize_currentDesc.key = "coin_3x_3000";
					_UIlocalize_upgradeDesc.key = "upgrade_3x_2500m";
				}
				if(curLvl == 4){
					_UIlocalize_currentDesc.key = "coin_3x_2500";
					
					_UIlocalize_upgradeDesc.key = "upgrade_3x_2000m";
				}
				if(curLvl == 5){
					_UIlocalize_currentDesc.key = "coin_3x_2000";
					_UIlocalize_upgradeDesc.key = "Maximum";
				}
				break;
		}
		
		// Localize runs even when no case matched, so an unlisted type or level keeps its previous
		// keys.
		_UIlocalize_currentDesc.Localize();
		_UIlocalize_upgradeDesc.Localize();
	}
	
	/// <summary>
	/// Reads GameController.PowerupInvisibility: levels 1 to 5 give 150, 250, 350, 450 and 600,
	/// anything else 0.
	/// </summary>
	public static int GetInvisibilityDistance(){
		
		if(GameController.PowerupInvisibility == 1){
			return 150;
		}
		else if(GameController.PowerupInvisibility == 2){
			return 250;
		}
		else if(GameController.PowerupInvisibility == 3){
			return 350;
		}
		else if(GameController.PowerupInvisibility == 4){
			return 450;
		}
		else if(GameController.PowerupInvisibility == 5){
			return 600;
		}
		return 0;
	}

	/// <summary>
	/// Same table for GameController.PowerupBoost: level 3 gives 350, while 0 or anything above 5
	/// gives 0.
	/// </summary>
	public static int GetBoostDistance(){
		
		if(GameController.PowerupBoost == 1){
			return 150;
		}
		else if(GameController.PowerupBoost == 2){
			return 250;
		}
		else if(GameController.PowerupBoost == 3){
			return 350;
		}
		else if(GameController.PowerupBoost == 4){
			return 450;
		}
		else if(GameController.PowerupBoost == 5){
			return 600;
		}
		return 0;
	}
	
	/// <summary>
	/// Level 1 gives 100, levels 2 and 3 both give 250, and 4 and every higher level give 450; 0 or
	/// below gives 0.
	/// </summary>
	public static int GetMagnetDuration(){
		
		if(GameController.PowerupMagnet == 1){
			return 100;
		}
		else if(GameController.PowerupMagnet == 2){
			return 250;
		}
		else if(GameController.PowerupMagnet == 3){
			return 250;
		}
		else if(GameController.PowerupMagnet >= 4){
			return 450;
		}
		return 0;
	}
}
