using UnityEngine.Purchasing;

namespace ZenvoTor.IAP
{
    /// <summary>
    /// A Unity IAP product: its id and type, and what the player is given when it is bought.
    /// </summary>
    public abstract class PurchaseItem
    {
        public readonly string ProductId;

        protected PurchaseItem(string productId)
        {
            ProductId = productId;
        }

        public abstract ProductType GetProductType();

        /// <summary>
        /// Runs for a bought product once it passes the validator; it calls ConfirmGave.
        /// </summary>
        public abstract void Give(Product product);

        /// <summary>
        /// Tells the store the product is given, which ends its pending purchase.
        /// </summary>
        protected void ConfirmGave(Product product)
        {
            PurchaseItemManager.Controller.ConfirmPendingPurchase(product);
        }
    }
}
