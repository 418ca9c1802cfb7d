/*
 * Keeps the player's coin and gem balances in a lazily created singleton backed by the
 * "UserResource_Data" file. Every real balance change is saved at once and reported through
 * OnResourceUpdated. The singleton registers as a payment listener, so gem pack purchases and
 * store recoveries both pass through OnRecovery, which credits gems and records that gems were
 * bought.
 */
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using System;
using Soomla.Billing;

[Recovery]
public class UserResource : DataBasedSingleton, IEzSaver, IPaymentListener
{
    /// <summary>
    /// Starts as an empty lambda so the setters can invoke it without a null check.
    /// </summary>
    public Action<ResourceType, bool> OnResourceUpdated = (c, b) => { };

    /// <summary>
    /// The field initializers give a new Data 25000 coins and 30 gems.
    /// </summary>
    private class Data
    {
        public safeInt Coin = (safeInt)startingCoinCount;
        public safeInt Gem = (safeInt)startingGemCount;
        public bool purchasedGem = false;
    }

    static UserResource instance;
    Data data;

    const int startingCoinCount = 25000;
    const int startingGemCount = 30;

    public static UserResource Instance
    {
        get
        {
            // LoadData runs before Init, so data already exists when the payment listener is
            // registered and purchase callbacks can arrive.
            if (instance == null)
            {
                instance = new UserResource();
                instance.LoadData();
                instance.Init();
            }

            return instance;
        }
    }

    public override void UpdateData()
    {
        LoadData();
    }

    public bool HasPurchasedGem
    {
        get
        {
            return data.purchasedGem;
        }
    }

    public safeInt CoinCount
    {
        get
        {
            return data.Coin;
        }
        set
        {
            // Setting the same amount does nothing. A change saves and sends true for an increase,
            // so going from 100 to 150 coins reports (Coin, true), and 150 to 100 reports (Coin,
            // false).
            int preCoinCount = data.Coin;

            if ((int)value != preCoinCount)
            {
                data.Coin = value;
                SaveData();
                OnResourceUpdated(ResourceType.Coin, (int)value > preCoinCount);
            }
        }
    }

    public safeInt GemCount
    {
        get
        {
            return data.Gem;
        }
        set
        {   
            int preGemCount = data.Gem;

            if ((int)value != preGemCount)
            {
                data.Gem = value;
                SaveData();
                OnResourceUpdated(ResourceType.Gem, (int)value > preGemCount);
            }
        }
    }

    /// <summary>
    /// Acts only on currency packs whose currency is "gem_money": it adds the pack amount through
    /// ItemMaster, sets purchasedGem and saves.
    /// </summary>
    public static void OnRecovery(VirtualItem item, string payLoad, Dictionary<string, string> extra)
    {
        Debug.Log("Resources Recovery");

        VirtualCurrencyPack pack = item as VirtualCurrencyPack;

        if (pack != null)
        {
            if (pack.CurrencyItemId == "gem_money")
            {
                ItemMaster.GiveGem(pack.CurrencyAmount);
                instance.data.purchasedGem = true;
                instance.SaveData();
            }
        }
    }

    void LoadData()
    {
        data = new Data();

        #region Dummy Data
        data.Coin = 1500;
        data.Gem = 150;
        #endregion

        // The value read from the file replaces data entirely, including the values assigned
        // above.
        data = this.ReadFromFile<Data>(fileName: "UserResource_Data");
    }

    void SaveData()
    {
        this.WriteToFile(data, "UserResource_Data");
    }

    void Init()
    {
        PaymentHelper.RegisterPaymentListener(this);
    }

    /// <summary>
    /// The store item IDs this listener claims from PaymentHelper.
    /// </summary>
    public string[] GetHandledIds()
    {
        return new string[]
        {
            "gem_pack_1",
            "gem_pack_2",
            "gem_pack_3",
            "gem_pack_4",
            "gem_pack_5",
            "gem_pack_6",
        };
    }

    /// <summary>
    /// A live purchase takes the same crediting path as a recovered one.
    /// </summary>
    public void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        OnRecovery(item, payload, extra);
    }
}
