/*
 * Card that buys a fixed count of an item with gems. It redraws price and count on enable and
 * whenever UserResource reports a change, listening only while enabled. A click deducts Price from
 * GemCount, grants the items, plays the shop effect and logs the buy; with too few gems it asks
 * whether to open the gem tab. Deactivate dims the card and makes later clicks do nothing, and
 * subclasses override UpdateUI and OnClick.
 */
using UnityEngine;

public class GlobalBuyCard : MonoBehaviour
{
    public UILabel PriceLabel;
    public UILabel CountLabel;


    public safeInt count = 10;
    public safeInt Price;
    public ResourceType typeOfItem;

    public Transform ParticlePosition;
    protected bool Deactive = false;

	// Use this for initialization
	void OnEnable ()
	{
	    UpdateUI();
        // The handler is removed again in both OnDisable and OnDestroy.
        UserResource.Instance.OnResourceUpdated += OnResourceUpdated;
	}

    void OnDisable()
    {
        UserResource.Instance.OnResourceUpdated -= OnResourceUpdated;
    }

    void OnDestroy()
    {
        UserResource.Instance.OnResourceUpdated -= OnResourceUpdated;
    }

    void OnResourceUpdated(ResourceType type, bool direction)
    {
        UpdateUI();
    }

    protected virtual void UpdateUI()
    {
        PriceLabel.text = Price.ToString();
        if (UserResource.Instance.GemCount >= Price)
        {
            PriceLabel.color = Color.white;
        }

        if (CountLabel != null)
        {
            // "#,0" groups thousands, so 10000 shows as 10,000.
            CountLabel.text = count.ToString("#,0");
        }
    }

    public void Deactivate()
    {
        Deactive = true;
        GetComponent<UIWidget>().alpha = 0.4f;
    }

    protected virtual void OnClick()
    {
        // Deactive is set only by Deactivate, and nothing here clears it.
        if (Deactive) return;

        if (UserResource.Instance.GemCount >= Price)
        {
            // Reached only when GemCount covers Price, so for a non-negative Price the balance
            // stays at zero or above.
            UserResource.Instance.GemCount -= Price;
            ItemMaster.GiveItem(typeOfItem, count);
            ShopMenu.Instance.UpdateResourceWithEffect(typeOfItem, ParticlePosition.position);
            AnalyticsIntegration.Instance.LogInGameBuy(this.typeOfItem.ToString(), this.typeOfItem.ToString(), this.Price, ResourceType.Gem.ToString(), GameManager.Instance.UserName);
        }
        else
        {
            string message = Localization.Get("DO_YOU_WANT_TO_PURCHASE");
            // A Yes answer switches the shop to the gem tab; any other button just closes the box.
            EzMessageBox.Show(message, Localization.Get("NOTENOUGHGEM"), EzMessageBox.ButtonsModes.YesNo).OnResult = Button =>
            {
                if (Button == EzMessageBox.Buttons.YesButton) ShopPanel.Instance.SwitchToGemTab();
            };
        }

    
    }
}
