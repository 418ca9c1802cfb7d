/*
 * Scene component that holds the ordered array of character definitions behind a static Instance.
 * A duplicate logs an error and disables itself. Name lookups compare against the prefab name and
 * fall back to the first entry, as CarDatabase does. ChangePurchaseType converts paid characters
 * to in-game currency in place.
 */
using System;
using System.Linq;
using UnityEngine;


/// <summary>
/// Holds a database of purchaseable characters
/// </summary>
public class CharacterDatabase : MonoBehaviour
{
	public static CharacterDatabase Instance;

	public CharacterData[] Characters;

	void Awake()
	{
		if (!CharacterDatabase.Instance)
		{
			CharacterDatabase.Instance = this;
		}else{
			Debug.LogError("Multiple character database was found.");
			this.enabled = false;
		} 
	}

	private void ChangePurchaseType()
	{
		foreach(var character in Characters)
		{
			if (character.PurchaseType == PurchaseType.RealMoney)
			{
				// Integer division by 10 into Gem turns a price of 45 into 4. WatchAd counts are
				// multiplied by 3000 into Coin.
				character.Price = ((int) character.Price)/10;
				character.PurchaseType = PurchaseType.GameMoney;
                character.ResourceType = ResourceType.Gem;
            }
			else if (character.PurchaseType == PurchaseType.WatchAd)
			{
				character.Price = ((int)character.Price) * 3000;
				character.PurchaseType = PurchaseType.GameMoney;
                character.ResourceType = ResourceType.Coin;
            }
		}
	}

	public CharacterData GetByCharacterName(string characterName)
	{
		// Unknown names return the first character. The result is null only for an empty array.
		var characterData = Characters.FirstOrDefault(character => character.Prefab.name == characterName);
		if (characterData == null)
			characterData = Characters.FirstOrDefault();
		return characterData;
	}

	public int GetIndexByCharacterName(string characterName)
	{
		var character = GetByCharacterName(characterName);
		if (character != null)
			return Array.IndexOf(this.Characters, character);
		// -1 only when Characters is empty. An unknown name yields 0.
		return -1;
	}

	public bool NextCharacterExists(string currentCharacterName)
	{
		var index = GetIndexByCharacterName(currentCharacterName);
		return index+1 < this.Characters.Length;
	}

	public bool PreviousCharacterExists(string currentCharacterName)
	{
		var index = GetIndexByCharacterName(currentCharacterName);
		return index > 0;
	}
}
