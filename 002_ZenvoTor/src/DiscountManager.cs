using UnityEngine;

/// <summary>
/// The discount offer that pops up on the common panel when the menu first opens after the basic
/// lessons: a click buys DiscountItemId through the store; the close button only closes it.
/// </summary>
public class DiscountManager : MonoBehaviour
{
    public string DiscountItemId = PaymentItems.CAR_NISSAN_DISCOUNT_20_ID;

    private void Start()
    {
        CommonPanel.AddChild(transform);
    }

    private void OnClick()
    {
        PaymentHelper.BuyItem(DiscountItemId);
        Close();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
