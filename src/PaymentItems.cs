/*
 * Declares the store catalog for the payment library: string ids, six gem currency packs and
 * one-time goods, each bought through the market under the same id. PaymentStartUp passes an
 * instance of this class to the store and registers its goods and packs. Discounted goods are
 * priced from their base good. For example, 2450 × 0.8 = 1960 and 2450 × 0.5 = 1225 for the
 * driver. Likewise 2490 × 0.8 = 1992 and 2490 × 0.5 = 1245 for the car.
 */
using UnityEngine;
using Soomla.Store;

public class PaymentItems : IStoreAssets
{
	#region Consts
	/// <summary>
	/// Currency id that every gem pack credits.
	/// </summary>
	public const string GEM_MONEY_ID = "gem_money";
	public const string GEM_PACK_1_ID = "gem_pack_1";
	public const string GEM_PACK_2_ID = "gem_pack_2";
	public const string GEM_PACK_3_ID = "gem_pack_3";
	public const string GEM_PACK_4_ID = "gem_pack_4";
	public const string GEM_PACK_5_ID = "gem_pack_5";
	public const string GEM_PACK_6_ID = "gem_pack_6";

	public const string PROMOTION_PACK_1_ID = "promotion_pack_1";
	public const string PROMOTION_PACK_2_ID = "promotion_pack_2";
	public const string PROMOTION_PACK_JAFAR_NISSAN_ID = "promotion_pack_jafar_nissan";
	/// <summary>
	/// Also used by BlazerAndFj40Promotion to start and recognise its purchase.
	/// </summary>
	public const string PROMOTION_PACK_BLAZER_FJ40_ID = "promotion_pack_blazer_fj40";

	public const string REVERSE_GEAR_ID = "reverse_gear";
	public const string DRIVER_JAFAR_ID = "driver_jafar";
	public const string DRIVER_JAFAR_DISCOUNT_20_ID = "driver_jafar_discount_20";
	public const string DRIVER_JAFAR_DISCOUNT_50_ID = "driver_jafar_discount_50";
	public const string DRIVER_ROZITA_ID = "driver_rozita";

	public const string CAR_NISSAN_ID = "car_nissan";
	public const string CAR_NISSAN_DISCOUNT_20_ID = "car_nissan_discount_20";
	public const string CAR_NISSAN_DISCOUNT_50_ID = "car_nissan_discount_50";
	public const string CAR_FOLEKS_ID = "car_foleks";

	#endregion

	#region VirtualCurrencyPacks

	//Gems

	public static VirtualCurrencyPack GEM_PACK_1 = new VirtualCurrencyPack (
		"80 Gem",
		"80 Gem",
		GEM_PACK_1_ID,
		80,
		GEM_MONEY_ID,
		new PurchaseWithMarket (GEM_PACK_1_ID, 999)
	);

	/// <summary>
	/// Arguments are name, description, item id, amount of currency given, currency id, and the
	/// market purchase with its price; here 185 gems.
	/// </summary>
	public static VirtualCurrencyPack GEM_PACK_2 = new VirtualCurrencyPack (
		"185 Gem",
		"185 Gem",
		GEM_PACK_2_ID,
		185,
		GEM_MONEY_ID,
		new PurchaseWithMarket (GEM_PACK_2_ID, 19999)
	);

	public static VirtualCurrencyPack GEM_PACK_3 = new VirtualCurrencyPack (
		"480 Gem",
		"480 Gem",
		GEM_PACK_3_ID,
		480,
		GEM_MONEY_ID,
		new PurchaseWithMarket (GEM_PACK_3_ID, 49999)
	);

	public static VirtualCurrencyPack GEM_PACK_4 = new VirtualCurrencyPack (
		"1000 Gem",
		"1000 Gem",
		GEM_PACK_4_ID,
		1000,
		GEM_MONEY_ID,
		new PurchaseWithMarket (GEM_PACK_4_ID, 99999)
	);

	public static VirtualCurrencyPack GEM_PACK_5 = new VirtualCurrencyPack (
		"2080 Gem",
		"2080 Gem",
		GEM_PACK_5_ID,
		2080,
		GEM_MONEY_ID,
		new PurchaseWithMarket (GEM_PACK_5_ID, 199999)
	);

	public static VirtualCurrencyPack GEM_PACK_6 = new VirtualCurrencyPack (
		"4500 Gem",
		"4500 Gem",
		GEM_PACK_6_ID,
		4500,
		GEM_MONEY_ID,
		new PurchaseWithMarket (GEM_PACK_6_ID, 399999)
	);

	#endregion

	#region VirtualGoods

	/// <summary>
	/// LifetimeVG goods are bought once and kept; the market product id matches the item id.
	/// </summary>
	public static VirtualGood PROMOTION_PACK_1 = new LifetimeVG (
		string.Empty,
		string.Empty,
		PROMOTION_PACK_1_ID,
		new PurchaseWithMarket (PROMOTION_PACK_1_ID, 14900)
	);

	public static VirtualGood PROMOTION_PACK_2 = new LifetimeVG (
		string.Empty,
		string.Empty,
		PROMOTION_PACK_2_ID,
		new PurchaseWithMarket (PROMOTION_PACK_2_ID, 9900)
	);

	public static VirtualGood PROMOTION_PACK_JAFAR_NISSAN = new LifetimeVG (
		string.Empty,
		string.Empty,
		PROMOTION_PACK_JAFAR_NISSAN_ID,
		new PurchaseWithMarket (PROMOTION_PACK_JAFAR_NISSAN_ID, 11000)
	);

	/// <summary>
	/// Priced at 38000 in the market purchase.
	/// </summary>
	public static VirtualGood PROMOTION_PACK_BLAZER_FJ40 = new LifetimeVG (
		string.Empty,
		string.Empty,
		PROMOTION_PACK_BLAZER_FJ40_ID,
		new PurchaseWithMarket (PROMOTION_PACK_BLAZER_FJ40_ID, 38000)
	);

	public static VirtualGood REVERSE_GEAR = new LifetimeVG (
		string.Empty,
		string.Empty,
		REVERSE_GEAR_ID,
		new PurchaseWithMarket (REVERSE_GEAR_ID, 3450)
	);

	public static VirtualGood DRIVER_JAFAR = new LifetimeVG (
		string.Empty,
		string.Empty,
		DRIVER_JAFAR_ID,
		new PurchaseWithMarket (DRIVER_JAFAR_ID, 2450)
	);

	/// <summary>
	/// 20% off DRIVER_JAFAR: 2450 × 0.8 = 1960.
	/// </summary>
	public static VirtualGood DRIVER_JAFAR_DISCOUNT_20 = new LifetimeVG (
		string.Empty,
		string.Empty,
		DRIVER_JAFAR_DISCOUNT_20_ID,
		new PurchaseWithMarket (DRIVER_JAFAR_DISCOUNT_20_ID, 1960)
	);

	/// <summary>
	/// Half of DRIVER_JAFAR: 2450 × 0.5 = 1225.
	/// </summary>
	public static VirtualGood DRIVER_JAFAR_DISCOUNT_50 = new LifetimeVG (
		string.Empty,
		string.Empty,
		DRIVER_JAFAR_DISCOUNT_50_ID,
		new PurchaseWithMarket (DRIVER_JAFAR_DISCOUNT_50_ID, 1225)
	);

	public static VirtualGood DRIVER_ROZITA = new LifetimeVG (
		string.Empty,
		string.Empty,
		DRIVER_ROZITA_ID,
		new PurchaseWithMarket (DRIVER_ROZITA_ID, 4450)
	);

	public static VirtualGood CAR_NISSAN = new LifetimeVG (
		string.Empty,
		string.Empty,
		CAR_NISSAN_ID,
		new PurchaseWithMarket (CAR_NISSAN_ID, 2490)
	);

	/// <summary>
	/// 20% off CAR_NISSAN: 2490 × 0.8 = 1992.
	/// </summary>
	public static VirtualGood CAR_NISSAN_DISCOUNT_20 = new LifetimeVG (
		string.Empty,
		string.Empty,
		CAR_NISSAN_DISCOUNT_20_ID,
		new PurchaseWithMarket (CAR_NISSAN_DISCOUNT_20_ID, 1992)
	);

	/// <summary>
	/// Half of CAR_NISSAN: 2490 × 0.5 = 1245.
	/// </summary>
	public static VirtualGood CAR_NISSAN_DISCOUNT_50 = new LifetimeVG (
		string.Empty,
		string.Empty,
		CAR_NISSAN_DISCOUNT_50_ID,
		new PurchaseWithMarket (CAR_NISSAN_DISCOUNT_50_ID, 1245)
	);

	/// <summary>
	/// Same price as CAR_NISSAN, 2490.
	/// </summary>
	public static VirtualGood CAR_FOLEKS = new LifetimeVG (
		string.Empty,
		string.Empty,
		CAR_FOLEKS_ID,
		new PurchaseWithMarket (CAR_FOLEKS_ID, 2490)
	);

	#endregion


	public PaymentItems ()
	{
	}

	/// <summary>
	/// On Android the asset version follows the app's version code; every other platform reports 0.
	/// </summary>
	public int GetVersion ()
	{
		if (Application.platform == RuntimePlatform.Android)
			return AndroidHelper.Instance.GetVersionCode ();

		return 0;
	}

	/// <summary>
	/// Every good declared above appears here once; a new good must be added to this array to be
	/// registered.
	/// </summary>
	public VirtualGood[] GetGoods ()
	{
		return new VirtualGood[] {
			REVERSE_GEAR,
			DRIVER_JAFAR,
			DRIVER_ROZITA,

			CAR_NISSAN,
			CAR_FOLEKS,

			PROMOTION_PACK_1,
			PROMOTION_PACK_2,

			CAR_NISSAN_DISCOUNT_20,
			CAR_NISSAN_DISCOUNT_50,

			DRIVER_JAFAR_DISCOUNT_20,
			DRIVER_JAFAR_DISCOUNT_50,

			PROMOTION_PACK_JAFAR_NISSAN,
			PROMOTION_PACK_BLAZER_FJ40
		};
	}

	/// <summary>
	/// Declares no currencies; the packs still name GEM_MONEY_ID.
	/// </summary>
	public VirtualCurrency[] GetCurrencies ()
	{
		return new VirtualCurrency[] {
		
		};
	}

	/// <summary>
	/// All six gem packs, from 80 to 4500 gems.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks ()
	{
		return new VirtualCurrencyPack[] {
			GEM_PACK_1,
			GEM_PACK_2,
			GEM_PACK_3,
			GEM_PACK_4,
			GEM_PACK_5,
			GEM_PACK_6
		};
	}

	/// <summary>
	/// Returns no categories.
	/// </summary>
	public VirtualCategory[] GetCategories ()
	{
		return new VirtualCategory[] {
		
		};
	}

}
