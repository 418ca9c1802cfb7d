/*
 * Scene component that holds the ordered array of car definitions and exposes it through a static
 * Instance set in Awake. A second copy logs an error and disables itself, leaving Instance on the
 * first copy. Lookups match a car by its prefab's name and fall back to the first entry for an
 * unknown name, so the index and neighbour checks treat unknown names as index 0.
 * ChnagePurchaseType rewrites purchase modes in place so they use in-game currency.
 */
using System;
using System.Linq;
using UnityEngine;


/// <summary>
/// Holds a database of purchaseable cars
/// </summary>
public class CarDatabase : MonoBehaviour
{
	public CarData[] CarsData;

	public static CarDatabase Instance;
    public int FullPower = 20;
    public int FullHandling = 20;
    public int FullBraking = 20;
    public int FullCapacity = 20;
	void Awake()
	{
		// Unity's overloaded bool test on the object also treats a destroyed earlier instance as
		// absent.
		if (!CarDatabase.Instance)
		{
			CarDatabase.Instance = this;
		} else {
			Debug.LogError("Multiple car database was found.");
			this.enabled = false;
		} 
	}

	/// <summary>
	/// A car with a single mode is converted. A RealMoney price is divided by 10 with integer
	/// division and charged in Gem, so 45 becomes 4. A WatchAd count is multiplied by 3000 and
	/// charged in Coin, so 2 becomes 6000.
	/// </summary>
	private void ChnagePurchaseType()
	{
		for (var i = 0; i < CarsData.Length; i++)
		{
			var carData = CarsData[i];
			if (carData.PurchaseModes.Length == 1)
			{
				if (carData.PurchaseModes[0].PurchaseType == PurchaseType.RealMoney)
				{
					var purchaseMode = carData.PurchaseModes[0];
					purchaseMode.Price = ((int) purchaseMode.Price)/10;
					carData.PurchaseModes[0].PurchaseType = PurchaseType.GameMoney;
					carData.PurchaseModes[0].ResourceType = ResourceType.Gem;
				}
				else if (carData.PurchaseModes[0].PurchaseType == PurchaseType.WatchAd)
				{
					var purchaseMode = carData.PurchaseModes[0];
					purchaseMode.Price = ((int)purchaseMode.Price)*3000;
					carData.PurchaseModes[0].PurchaseType = PurchaseType.GameMoney;
                    carData.PurchaseModes[0].ResourceType = ResourceType.Coin;
                }
			} else if (carData.PurchaseModes.Length > 1)
			{
				// With several modes, RealMoney and WatchAd entries are removed from a list copy.
				// j steps back after each removal so the element shifted into slot j is still
				// checked. If nothing is left, a single Coin mode priced 20000 replaces them.
				var modes = carData.PurchaseModes.ToList();
				for (var j = 0; j < modes.Count; j++)
				{
					var mode = modes[j];
					if (mode.PurchaseType == PurchaseType.RealMoney || mode.PurchaseType == PurchaseType.WatchAd)
					{
						modes.RemoveAt(j);
						j--;
					}
				}
				if (modes.Count > 0)
					carData.PurchaseModes = modes.ToArray();
				else
					carData.PurchaseModes = new[]
					{
						new PurchaseMode()
						{
							Price = 20000,
							PurchaseType = PurchaseType.GameMoney,
							ResourceType = ResourceType.Coin
						}
					};
			}
		}
	}

	public CarData GetByCarName(string carName)
	{
		// Each comparison calls Prefab, which calls Load for every car checked until one matches.
		var carData = CarsData.FirstOrDefault(car => car.Prefab.name == carName);
		if (carData == null)
			carData = CarsData.FirstOrDefault();
		return carData;
	}

	public int GetIndexByCarName(string carName)
	{
		var car = GetByCarName(carName);
		if (car != null)
			return Array.IndexOf(this.CarsData, car);
		// -1 is reached only when CarsData is empty.
		return -1;
	}

	public bool NextCarExists(string currentCarName)
	{
		var index = GetIndexByCarName(currentCarName);
		// For an empty database the index is -1, and 0 < 0 is false.
		return index+1 < this.CarsData.Length;
	}

	public bool PreviousCarExists(string currentCarName)
	{
		var index = GetIndexByCarName(currentCarName);
		return index > 0;
	}
}
