/*
 * Defines a single yes-or-no validation check on a Unity IAP product.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace ZenvoTor.IAP
{
    public interface IPurchaseValidator
    {
        bool Validate(Product product);
    }
}
