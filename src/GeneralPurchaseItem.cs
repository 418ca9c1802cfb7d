/*
 * Purchase item for any store product. It is typed as consumable, so the same product can be
 * bought again. Give passes the product to ConfirmGave and logs its currency code and localized
 * price.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Scripting;

public class GeneralPurchaseItem : ZenvoTor.IAP.PurchaseItem
{
    public GeneralPurchaseItem(string productId) : base(productId)
    {
    }

    public override ProductType GetProductType()
    {
        return ProductType.Consumable;
    }

    public override void Give(Product product)
    {
        var receipt = "";
        if (product.hasReceipt)
        {
            receipt = Convert.ToBase64String(Encoding.UTF8.GetBytes(product.receipt));
        }


        // ConfirmGave runs for every product, and it runs before the price metadata is read.
        ConfirmGave(product);
        string currencyCode = product.metadata.isoCurrencyCode;
        double value = (double)product.metadata.localizedPrice;
        Debug.Log("GiveMethod currencyCode:" + currencyCode);
        Debug.Log("GiveMethod Value:" + value);

        if (currencyCode.ToLower() == "irr")
        {
            currencyCode = "USD";
            value = value / 130000;
        }
    }
}
