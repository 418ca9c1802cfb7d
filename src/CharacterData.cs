/*
 * Serializable definition of a purchasable character. It holds localized name and description
 * keys, a lazily loaded prefab, price and unlock settings, per-part color choices and per-part
 * model choices. The two lookup methods map a CustomizeItem value to the matching list. This lets
 * customization code handle every part through one switch instead of naming fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharacterData
{
	public string LocalizationKey;

	/// <summary>
	/// First and last names come from the key with "_FN" and "_LN" appended, looked up on every
	/// access.
	/// </summary>
	public string FirstName {
		get {
			return Localization.Get (LocalizationKey + "_FN");
		}
	}

	public string LastName {
		get {
			return Localization.Get (LocalizationKey + "_LN");
		}
	}

	public string Description {
		get {
			return Localization.Get (LocalizationKey + "_DESC");
		}
	}

	public DynamicGameObject CharacterPrefab;

	public GameObject Prefab {
		get { 
			return CharacterPrefab.Load();
		}
	}

	public bool Free;

	public PurchaseType PurchaseType;

    public safeInt Price;

    public ResourceType ResourceType;

    public bool Prebuy;

	public int MinLevelRequired;

    public safeInt Discount;
    public List<ColorUpgrade> SkinColors;
    public List<ColorUpgrade> HairColors;
    public List<ColorUpgrade> ShirtColors;
    public List<ColorUpgrade> PantsColors;
    public List<ColorUpgrade> ShoesColors;
    public List<ColorUpgrade> ScarfColors;


    public List<CharacterPartData> Hairs;
    public List<CharacterPartData> Beards;
    public List<CharacterPartData> Mustaches;
    public List<CharacterPartData> Shoes;
    public List<CharacterPartData> Scarfs;
    public ShirtType UpwearType;

    public int Age;

	public string EmploymentDescription;
    /// <summary>
    /// Returns the model list for Hair, Beard, Mustache, Shoes or Scarf, and null for any other
    /// item, including the color items.
    /// </summary>
    public List<CharacterPartData> GetItemsByType(CustomizeItem type)
    {
        switch (type)
        {
            case CustomizeItem.Hair: return Hairs;
            case CustomizeItem.Beard: return Beards;
            case CustomizeItem.Mustache: return Mustaches;
            case CustomizeItem.Shoes: return Shoes;
            case CustomizeItem.Scarf: return Scarfs;
        }

        return null;
    }

    /// <summary>
    /// Hair and HairColor both return HairColors. A hair item therefore maps to a color list here
    /// and to a model list in GetItemsByType. Items without a color list return null.
    /// </summary>
    public List<ColorUpgrade> GetColorItemsByType(CustomizeItem type)
    {
        switch (type)
        {
            case CustomizeItem.Hair:
            case CustomizeItem.HairColor: return HairColors;
            case CustomizeItem.Shirt: return ShirtColors;
            case CustomizeItem.Pants: return PantsColors;
            case CustomizeItem.ShoesColor: return ShoesColors;
            case CustomizeItem.ScarfColors: return ScarfColors;
            case CustomizeItem.Skin: return SkinColors;
        }

        return null;
    }
}
