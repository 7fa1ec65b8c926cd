using UnityEngine;

/// <summary>
/// A character tile of the character store. A click chooses an owned character, or buys a locked
/// one at the app's price and chooses it; short of coins it raises OnPurchasedCharNotEnoughCoins.
/// </summary>
public class StoreCharacter : MonoBehaviour
{
	public static event System.Action OnPurchasedCharNotEnoughCoins;

	public PlayerController.playerCharacters character;
	public CharacterShopController characterShopController;

	/// <summary>
	/// Both labels carry a UILocalizeWithFont.
	/// </summary>
	public UILabel uiLabel_Name;
	public UILabel uiLabel_Status;

	UILocalizeWithFont _UILocalizeWithFont_name;
	UILocalizeWithFont _UILocalizeWithFont_status;

	void Start()
	{
		_UILocalizeWithFont_name = uiLabel_Name.GetComponent<UILocalizeWithFont>();
		_UILocalizeWithFont_status = uiLabel_Status.GetComponent<UILocalizeWithFont>();
	}

	void Update()
	{
		// Refreshed every frame, so a choice made on another tile shows here too.
		_UILocalizeWithFont_name.key = character.ToString();
		_UILocalizeWithFont_name.Localize();

		if (PlayerData.isCharacterUnlocked(character))
		{
			_UILocalizeWithFont_status.key = (PlayerData.currentCharacter == character ? "Selected" : "Owned");
			_UILocalizeWithFont_status.Localize();
		}
		else
		{
			// "#,##0" groups the thousands, e.g. "25,000".
			uiLabel_Status.text = GameCharSceneSetting.GetGameCharSceneSetting().getCharPricing(character).ToString("#,##0");
		}
	}

	void OnClick()
	{
		if (!PlayerData.isCharacterUnlocked(character))
		{
			int price = GameCharSceneSetting.GetGameCharSceneSetting().getCharPricing(character);
			if (price > PlayerData.availableCoins)
			{
				if (OnPurchasedCharNotEnoughCoins != null)
				{
					OnPurchasedCharNotEnoughCoins();
				}
				// flurry analytics event logging
				FlurryController.LogEvent("Not Enough Coins", "From Character Store", character.ToString());
				return;
			}

			PlayerData.availableCoins -= price;
			PlayerData.setCharacterUnlocked(character, true);
			FlurryController.LogEvent("Character Purchased", "Character", character.ToString());
		}

		PlayerData.currentCharacter = character;
		characterShopController.initGearRows();
	}
}
