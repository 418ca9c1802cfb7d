/*
 * Serializable configuration records for a car: localized text keys, lazily loaded icon and prefab
 * references, starting and maximum stat values, per-stat upgrade arrays, paint colors with their
 * cost, and purchase options with price, payment kind and discount. The two lookup methods map an
 * UpgradeType to the matching maximum level or upgrade array. This lets callers handle the four
 * stats through one code path instead of naming each field. ColorUpgrade and PurchaseMode are
 * plain value holders listed by CarData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CarData
{
	public string LocalizationKey;
	public string Describe {
		get {
			// The description is looked up on every access by appending "_DESC" to the key.
			// Nothing is cached.
			return Localization.Get (LocalizationKey + "_DESC");
		}
	}

	public DynamicTexture IconTexture;

	public Texture GetIconTexture {
		get { return IconTexture.Load();}
	}

	public DynamicGameObject CarPrefab;

	public GameObject Prefab {
		get { 
			return CarPrefab.Load();
		}
	}

	public int MaxHealth;

	public bool Free;

	public safeInt CarBalanceValue;

	public PurchaseMode[] PurchaseModes;

	public bool Prebuy;

	public int MinLevelRequired;

    public List<ColorUpgrade> SupportedColors;

	public bool IsSpecialCar;

	public int SpecialTimeLimit;
	public int SpecialSeason;
	public float ActivationPeriodInHour;
	public int SpecialSinusStartIndex;

	[Header("Power")]
	public int FirstPower;
	public int MaxPower;

	[Header("Handling")]
	public int FirstHandling;
	public int MaxHandling;

	[Header("Braking")]
	public int FirstBraking;
	public int MaxBraking;

	[Header("Capacity")]
	public int FirstCapacity;
	public int MaxCapacity;

	[Header("Upgrades")]
	public CarUpgrade[] PowerUpgrades;
	public CarUpgrade[] HandlingUpgrades;
	public CarUpgrade[] BrakingUpgrades;
	public CarUpgrade[] CapacityUpgrades;

	/// <summary>
	/// Returns the configured maximum for one stat. Capacity's maximum is raised by
	/// ForbiddenCapacityCount, so MaxCapacity 5 with the default count of 2 returns 7. Paint and
	/// any other type fall through and return 0.
	/// </summary>
	public int GetMaxUpgrade(UpgradeType upgradeType)
	{
		var maxLevel = 0;
		switch (upgradeType)
		{
			case UpgradeType.Power:
				maxLevel = MaxPower;
				break;
			case UpgradeType.Handling:
				maxLevel = MaxHandling;
				break;
			case UpgradeType.Braking:
				maxLevel = MaxBraking;
				break;
			case UpgradeType.Capacity:
				maxLevel = MaxCapacity + ForbiddenCapacityCount;
				break;
		}

		return maxLevel;
	}

	/// <summary>
	/// Returns the upgrade array for the stat, or null for Paint and any other type, so callers
	/// must check for null before indexing.
	/// </summary>
	public CarUpgrade[] GetUpgradeArrayFromUpgradeType(UpgradeType upgradeType)
	{
		switch (upgradeType)
		{
			case UpgradeType.Power:
				return this.PowerUpgrades;
			case UpgradeType.Handling:
				return this.HandlingUpgrades;
			case UpgradeType.Braking:
				return this.BrakingUpgrades;
			case UpgradeType.Capacity:
				return this.CapacityUpgrades;
		}

		return null;
	}

	public Vector3 CameraPositionOffset = new Vector3(0, 4, -6);
	/// <summary>
	/// Used here only inside GetMaxUpgrade. It raises the reported capacity maximum without
	/// changing CapacityUpgrades.
	/// </summary>
	public int ForbiddenCapacityCount = 2;
}

[System.Serializable]
public class ColorUpgrade
{
    public Color Color;
    public DynamicTexture Texture;
    public Texture GetTexture
    {
        get
        {
            return Texture.Load();
        }
    }
    public safeInt Cost;
    public ResourceType priceUnit;
    /// <summary>
    /// This is a write-only setter that replaces Texture. Reading goes through GetTexture, which
    /// loads the texture instead.
    /// </summary>
    public DynamicTexture SetTexture
    {
        set
        {
            Texture = value;
        }
    }
}


[Serializable]
public class PurchaseMode
{
	public safeInt Price;
	public PurchaseType PurchaseType;
    public ResourceType ResourceType;
    public safeInt Discount;

}
