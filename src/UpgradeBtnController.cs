using UnityEngine;

/// <summary>
/// One character-gear row (Helmet, Boots or Shield) in the character shop: it reads the item's
/// level and equipped flag from PlayerData, sells the next level for coins, toggles equipping and
/// shows an info box. The maximum level is itemIconName.Length - 1, and the same array supplies
/// per-level sprite suffixes joined to the current character's prefix. There is no Start:
/// initUpgradeBtn sets up the row, and initLocalize caches the localizers on first use. Static
/// events report upgrades, equip changes and shortfalls, and the info box's open state is a static
/// flag shared by every row.
/// </summary>
public class UpgradeBtnController : MonoBehaviour {

	public static event System.Action<UtilityType> OnUtilUpgraded;
	public static event System.Action OnPurchaseUpgradeNotEnoughCoins;
	/// <summary>
	/// Raised from equip with the type and new state, including the equip that initUpgradeBtn runs
	/// on every setup.
	/// </summary>
	public static event System.Action<UtilityType, bool> OnUtilEquiped;
	
	public enum UtilityType { Helmet, Boots, Shield }
	public UtilityType utilityType;

	public UILabel uiLabel_ItemName;
	public UILabel uiLabel_ItemLv;
	public UILabel uiLabel_ItemOnOff;
	public UILabel uiLabel_ItemPrice;
	public UILabel uiLabel_InfoDesc;
	public UILabel uiLabel_infoTitle;
	
	public UISlicedSprite uis_ItemOnOff;
	public UISlicedSprite uis_itemIcon;
	public UISlicedSprite uis_upgradeIcon;
	public UISlicedSprite uis_coinsIcon;
	public UISlicedSprite uis_InfoIcon;
	
	/// <summary>
	/// Index 0 is the whole sprite name for level 0; each later index is a suffix for the character
	/// prefix, and the length sets the max level: six names give a max of 5.
	/// </summary>
	public string[] itemIconName;
	
	public CharacterShopController characterShopController;
	
	public UISlicedSprite infoDescBox;
	
	public BoxCollider infoCancelBox;
	
	/// <summary>
	/// Static, so every row sees one open state and showInfoDesc on any row toggles relative to it.
	/// </summary>
	static bool _openedInfoDesc = false;
	
	string itemOnBtnName 	= "UI_button_h_on";
	string itemOffBtnName 	= "UI_button_h_off";
	
	string infoDescOn		= "UI_button_n_on";
	string infoDescOff		= "UI_button_n_off";
	
	UILocalizeWithFont _UILocalizeWithFont_itemOnOff;
	UILocalizeWithFont _UILocalizeWithFont_infoDesc;
	
	/// <summary>
	/// Caches the two localizers only while they are unset, using Unity's object null test; callers
	/// run this before each use because there is no Start to do it.
	/// </summary>
	void initLocalize(){
		
		if(!_UILocalizeWithFont_itemOnOff){
			_UILocalizeWithFont_itemOnOff	= uiLabel_ItemOnOff.GetComponent<UILocalizeWithFont>();
		}
		if(!_UILocalizeWithFont_infoDesc){
			_UILocalizeWithFont_infoDesc	= uiLabel_InfoDesc.GetComponent<UILocalizeWithFont>();
		}
	}
	
	/// <summary>
	/// Writes the computed equipped state back through equip, so a level-0 item's stored flag
	/// becomes false, then fills the labels and closes the info box.
	/// </summary>
	public void initUpgradeBtn(){
		
		equip(isEquipped());
		setDescription();
		enableInfoDesc(false);
	}
	
	public void upgradeItem(){
		
		// A row at its max level is not charged, however few levels its icon names give it.
		if(getCurrentItemLv() >= (itemIconName.Length-1)){
			return;
		}
		
		int coins = PlayerData.availableCoins;
		// The cost comes from the level before Upgrade raises it; coins are deducted first, and
		// Upgrade rechecks the max-level bound.
		int requiredCoins = getRequiredCoinsForUpgrade();
		
		if(requiredCoins > coins){
			Debug.Log("Not enough money");
			if(OnPurchaseUpgradeNotEnoughCoins != null){
				OnPurchaseUpgradeNotEnoughCoins();
			}
			// flurry analytics event logging
			FlurryController.LogEvent("Not Enough Coins", "From Character Store Upgrade "+ characterShopController.getCurrentPlayerCharacters(), utilityType.ToString() +"_"+ getCurrentItemLv().ToString());
			
		}else{
			PlayerData.availableCoins -= requiredCoins;
			Upgrade();
		}
		
	}
	
	/// <summary>
	/// Raises the matching level by one, redraws the row, raises OnUtilUpgraded, then refreshes the
	/// on/off button from the stored flag without changing it.
	/// </summary>
	void Upgrade(){
		
		if(getCurrentItemLv() >= (itemIconName.Length-1)){
			return;
		}
		if(utilityType == UtilityType.Boots){
			PlayerData.utilsBoots ++;
			FlurryController.LogEvent("Character Upgrade - "+ utilityType.ToString() +" (since v1.1.1)", "level", PlayerData.utilsBoots.ToString());
		}
		if(utilityType == UtilityType.Helmet){
			PlayerData.utilsHelmet ++;
			FlurryController.LogEvent("Character Upgrade - "+ utilityType.ToString() +" (since v1.1.1)", "level", PlayerData.utilsHelmet.ToString());
		}
		if(utilityType == UtilityType.Shield){
			PlayerData.utilsShield ++;
			FlurryController.LogEvent("Character Upgrade - "+ utilityType.ToString() +" (since v1.1.1)", "level", PlayerData.utilsShield.ToString());
		}
			
		setDescription();
		
		if(OnUtilUpgraded != null){
			OnUtilUpgraded(utilityType);
		}
		
		updateEquipItem();
	}
	
	/// <summary>
	/// Levels 0 to 4 cost 1000, 3000, 6000, 12000 and 18000; any other level returns 0, and
	/// getCurrentItemLv is reread for each test.
	/// </summary>
	int getRequiredCoinsForUpgrade(){
		
		if(getCurrentItemLv() == 0){
			return 1000;
		}
		if(getCurrentItemLv() == 1){
			return 3000;
		}
		if(getCurrentItemLv() == 2){
			return 6000;
		}
		if(getCurrentItemLv() == 3){
			return 12000;
		}
		if(getCurrentItemLv() == 4){
			return 18000;
		}
		return 0;
	}
	
	int getCurrentItemLv(){
		
		int returnLv = 0;
		if(utilityType == UtilityType.Boots){
			returnLv = PlayerData.utilsBoots;
		}else if(utilityType == UtilityType.Shield){
			returnLv = PlayerData.utilsShield;
		}else if(utilityType == UtilityType.Helmet){
			returnLv = PlayerData.utilsHelmet;
		}
		return returnLv;
	}
	
	private void setDescription(){
		
		string utilName = string.Empty;
		
		switch(utilityType){
		case UtilityType.Boots:
			utilName = "Boots";
			// d2 pads the level, so level 3 shows Lv 03.
			uiLabel_ItemLv.text		= "Lv "+PlayerData.utilsBoots.ToString("d2");
			break;
		case UtilityType.Helmet:
			utilName = "Helmet";
			uiLabel_ItemLv.text		= "Lv "+PlayerData.utilsHelmet.ToString("d2");
			break;
		case UtilityType.Shield:
			utilName = "Shield";
			uiLabel_ItemLv.text		= "Lv "+PlayerData.utilsShield.ToString("d2");
			break;
		}
		
		if(getCurrentItemLv() == 0){
			
			uiLabel_ItemName.enabled = false;
			uis_itemIcon.enabled = true;
			// Level 0 uses itemIconName[0] as is, with no character prefix.
			uis_itemIcon.spriteName	= itemIconName[0];
			
		}else{
			
			uiLabel_ItemName.enabled = false;
			uis_itemIcon.enabled = true;
			// Above level 0 the sprite is prefix plus suffix: for the panda at level 2 it is
			// Panda_ followed by itemIconName[2].
			uis_itemIcon.spriteName	= getItemIconName()+itemIconName[getCurrentItemLv()];
		}

		// At or past max level the price reads Max Lv and the upgrade and coin icons hide;
		// otherwise #,##0 groups digits, e.g. 12000 as 12,000 in a comma-grouping culture.
		if(getCurrentItemLv() >= (itemIconName.Length-1)){
			uiLabel_ItemPrice.text	= "Max Lv";
			uis_upgradeIcon.enabled = false;
			uis_coinsIcon.enabled = false;
		}else{
			uiLabel_ItemPrice.text	= getRequiredCoinsForUpgrade().ToString("#,##0");
			uis_upgradeIcon.enabled = true;
			uis_coinsIcon.enabled = true;
		}
	}
	
	private string getItemIconName(){
		
		string iconName = string.Empty;
		
		// A character not listed gives an empty prefix, leaving only the suffix.
		switch(characterShopController.getCurrentPlayerCharacters()){
		case PlayerController.playerCharacters.panda:
			iconName = "Panda_";
			break;
		case PlayerController.playerCharacters.penguin:
			iconName = "Penguin_";
			break;
		case PlayerController.playerCharacters.lizard:
			iconName = "Lizard_";
			break;
		case PlayerController.playerCharacters.hamster:
			iconName = "Hamster_";
			break;
		case PlayerController.playerCharacters.rabbit:
			iconName = "Rabbit_";
			break;
		case PlayerController.playerCharacters.penguin_xmas:
			iconName = "Penguin_Xmas_";
			break;
		}
		
		return iconName;
	}

	/// <summary>
	/// Redraws the on/off sprite and label from PlayerData without writing the flag or raising
	/// events.
	/// </summary>
	public void updateEquipItem(){
		bool isEnable = false;
		if(utilityType == UtilityType.Boots)
			isEnable = PlayerData.isUtilsBootsEquipied;
		if(utilityType == UtilityType.Helmet)
			isEnable = PlayerData.isUtilsHelmetEquipied;
		if(utilityType == UtilityType.Shield)
			isEnable = PlayerData.isUtilsShieldEquipied;
		
		uis_ItemOnOff.spriteName = (isEnable ? itemOnBtnName : itemOffBtnName);
		
		initLocalize();
		_UILocalizeWithFont_itemOnOff.key = (isEnable ? "On" : "Off");
		_UILocalizeWithFont_itemOnOff.Localize();
	}
	
	public void equipItem(){
		
		// A level-0 item cannot be equipped; the click does nothing.
		if(getCurrentItemLv() == 0){
			return;
		}
		
		bool isEnable = !isEquipped();
		equip(isEnable);
	}
	
	/// <summary>
	/// Stores b in the matching PlayerData flag, redraws the on/off button, logs, and raises
	/// OnUtilEquiped; it has no level check of its own, so callers supply that.
	/// </summary>
	private void equip(bool b){
		// flurry analytics event logging
		FlurryController.LogEvent("Character Equip - "+ b,  "Type", utilityType.ToString());
		
		if(utilityType == UtilityType.Boots){
			PlayerData.isUtilsBootsEquipied = b;
		}
		if(utilityType == UtilityType.Helmet){
			PlayerData.isUtilsHelmetEquipied = b;
		}
		if(utilityType == UtilityType.Shield){
			PlayerData.isUtilsShieldEquipied = b;
		}
		uis_ItemOnOff.spriteName = (b ? itemOnBtnName : itemOffBtnName);
		
		initLocalize();
		_UILocalizeWithFont_itemOnOff.key = (b ? "On" : "Off");
		_UILocalizeWithFont_itemOnOff.Localize();
		
		if(OnUtilEquiped != null){
			OnUtilEquiped(utilityType, b);
		}
	}
	
	private bool isEquipped(){
		
		// Level 0 reads as unequipped whatever the stored flag holds.
		if(getCurrentItemLv() == 0){
			return false;
		}
		
		if(utilityType == UtilityType.Boots){
			return PlayerData.isUtilsBootsEquipied;
		}
		if(utilityType == UtilityType.Helmet){
			return PlayerData.isUtilsHelmetEquipied;
		}
		if(utilityType == UtilityType.Shield){
			return PlayerData.isUtilsShieldEquipied;
		}
		return false;
	}
	
	public void showInfoDesc(){
		
		enableInfoDesc(!_openedInfoDesc);
		
	}
	
	/// <summary>
	/// Shows or hides the box, both labels and the cancel collider together, and sets the shared
	/// flag.
	/// </summary>
	private void enableInfoDesc(bool b){
		
		_openedInfoDesc = b;
		infoDescBox.enabled 	= b;
		uiLabel_InfoDesc.enabled 	= b;
		uiLabel_infoTitle.enabled	= b;
		infoCancelBox.enabled		= b;
		uis_InfoIcon.spriteName = (_openedInfoDesc ? infoDescOn : infoDescOff);
		
		// To observe change of text
		if(b){
			initLocalize();
			_UILocalizeWithFont_infoDesc.key = getInfoDescMsgKey();
			_UILocalizeWithFont_infoDesc.Localize();
			
			// Each opening adds another TypewriterEffect to the label, typing at 60 characters per
			// second.
			uiLabel_InfoDesc.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = 60;
		}
		
	}
	
	/// <summary>
	/// Maps the item type to its localization key for the info box.
	/// </summary>
	string getInfoDescMsgKey(){
		
		string msg = string.Empty;
		switch(utilityType){
		
		case UtilityType.Boots:
			msg = "shoe_desc";
			break;
		case UtilityType.Helmet:
			msg = "hat_desc";
			break;
		case UtilityType.Shield:
			msg = "shield_desc";
			break;
		}
		return msg;
	}
	
}
