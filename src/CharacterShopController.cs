using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The character store: a tile per character (owned ones and the ones for sale) and the gear rows
/// of the chosen character.
/// </summary>
public class CharacterShopController : MonoBehaviour
{
	public GameObject go_CharacterStore;
	public List<UpgradeBtnController> upgradeBtnControllers;

	/// <summary>
	/// A character tile: carries a StoreCharacter with its labels set.
	/// </summary>
	public GameObject go_StoreCharacter;
	public Transform tran_Characters;
	public float tileDistance = 150.0f;

	private bool _tilesCreated = false;

	public void enableShop(bool b)
	{
		if (b && !_tilesCreated)
		{
			createTiles();
		}

		go_CharacterStore.SetActiveRecursively(b);

		if (b)
		{
			initGearRows();
		}
	}

	public PlayerController.playerCharacters getCurrentPlayerCharacters()
	{
		return PlayerData.currentCharacter;
	}

	/// <summary>
	/// The gear icons follow the chosen character, so StoreCharacter calls this on a new choice.
	/// </summary>
	public void initGearRows()
	{
		for (int i = 0; i < upgradeBtnControllers.Count; i++)
		{
			upgradeBtnControllers[i].initUpgradeBtn();
		}
	}

	/// <summary>
	/// Characters neither owned nor priced for this app are not shown.
	/// </summary>
	private void createTiles()
	{
		_tilesCreated = true;
		int n = 0;
		foreach (PlayerController.playerCharacters character in System.Enum.GetValues(typeof(PlayerController.playerCharacters)))
		{
			if (!PlayerData.isCharacterUnlocked(character) && !GameCharSceneSetting.GetGameCharSceneSetting().PricingMaps.ContainsKey(character))
			{
				continue;
			}
			GameObject tile = (GameObject)Instantiate(go_StoreCharacter);
			// Named by the character, e.g. "char_panda", so a tap can name it.
			tile.name = "char_" + character;
			tile.transform.parent = tran_Characters;
			tile.transform.localPosition = new Vector3(n * tileDistance, 0, 0);
			tile.transform.localScale = Vector3.one;
			StoreCharacter storeCharacter = tile.GetComponent<StoreCharacter>();
			storeCharacter.character = character;
			storeCharacter.characterShopController = this;
			n++;
		}
	}
}
