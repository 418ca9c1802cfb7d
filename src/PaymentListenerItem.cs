/*
 * Purchase item that first runs the base Give step, then tells every registered payment listener
 * the purchased product ID. If no listener lists that ID among its handled IDs, it falls back to
 * OnRecovery, which only logs.
 */
#region using

using System;
using UnityEngine.Purchasing;
using Debug = UnityEngine.Debug;

#endregion

/// <summary>
/// Handles purchase resolving for all kind of iOS and Android Market Items
/// </summary>
public class PaymentListenerItem : GeneralPurchaseItem
{
    /// <summary>
    /// Set once a listener claims a product ID. As an instance field, it keeps its value across
    /// Give calls on this item.
    /// </summary>
    bool handled;

    public PaymentListenerItem(string productId) : base(productId)
    {
    }

    #region override

    public override void Give(Product product)
    {
        Debug.Log("cafebazaarCheck Give Done");
        base.Give(product);

        var listeners = PurchaseItemInitializer.paymentListeners;
        var id = product.definition.id;

        Debug.Log("cafebazaarCheck Product Listener count: " + listeners.Count);
        foreach (var l in listeners)
        {
            Debug.Log("cafebazaarCheck Product listener: " + l.GetHandledIds());
            var lIds = l.GetHandledIds();


            // Listeners that return null or an empty array never claim the ID, but they are still
            // notified below.
            if (lIds != null && lIds.Length > 0)
            {
                if (!handled)
                {
                    for (int i = 0, n = lIds.Length; i < n; i++)
                    {
                        if (lIds[i].Equals(id))
                        {
                            handled = true;
                            break;
                        }
                    }
                }
            }
            // Every listener is notified, whether or not its handled IDs include this product.
            l.OnMarketPurchase(id);
        }

        if (!handled)
            OnRecovery(id);
    }

    #endregion

    #region Recovery

    private void OnRecovery(string id)
    {
        Debug.Log("JsonResult Recovery");
    }

  
    #endregion
}
