/*
 * Fills a purchase button's labels and icons for one of three price kinds: watched-ad progress,
 * real money, or an in-game amount whose icon comes from the resource type. Init resets the large
 * labels, discount caption and lock overlay before writing, so a reused button shows none of its
 * earlier state. UpdateCountText later rewrites only the text for the ad and real-money kinds.
 * ShowDiscount forwards to the optional caption.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour
{
    public UILabel CountLabel;
    public UILabel[] LargeCountLabels;
    public UISprite[] ResourceTypeSprites;
    public PriceCaption DiscountCaption;
    public UIButton Button;
    public UIWidget LockRoot;

    public PurchaseType PurchaseType { get; private set; }

    /// <summary>
    /// Each call adds onClick to the button's list without removing earlier entries, so calling
    /// Init twice on one button registers both handlers.
    /// </summary>
    public void Init(ResourceType resourceType, int value, PurchaseType purchaseType, int payedAmount = 0, EventDelegate onClick = null, bool isLocked = false, string lockMessage = "", int levelRequired = 1)
    {
        if (onClick != null && Button != null)
        {
            Button.onClick.Add(onClick);
        }

        PurchaseType = purchaseType;

        // Large labels start hidden and the small label shown; the ad and real-money branches
        // below swap them when any large labels exist.
        foreach (var label in LargeCountLabels)
        {
            label.alpha = 0;
        }

        if (DiscountCaption != null)
        {
            DiscountCaption.Close();
        }
        CountLabel.gameObject.SetActive(true);

        if (LockRoot != null)
        {
            LockRoot.gameObject.SetActive(isLocked);
            if (isLocked)
            {
                LockRoot.GetComponent<ShowLevelRequiredMessageOnClick>().Init(lockMessage, levelRequired);
            }
        }

        if (purchaseType == PurchaseType.WatchAd)
        {
            // Shows progress: payedAmount 2 and value 5 give "2/5 " followed by the localized ad
            // text.
            var text = payedAmount + "/" + value + " " + Localization.Get("VIDEO_AD");
            if (LargeCountLabels.Length > 0)
            {
                CountLabel.gameObject.SetActive(false);
                foreach (var label in LargeCountLabels)
                {
                    label.alpha = 1;
                    label.text = text;
                }
            }
            else
            {
                CountLabel.text = text;
            }

            // Ad and real-money prices show no currency icon, so every resource sprite is blanked.
            foreach (var sprite in ResourceTypeSprites)
            {
                sprite.spriteName = string.Empty;
            }
            return;
        }

        if (purchaseType == PurchaseType.RealMoney)
        {
            var text = "  " + value + Localization.Get("MONEYUNIT");
            if (LargeCountLabels.Length > 0)
            {
                CountLabel.gameObject.SetActive(false);
                foreach (var label in LargeCountLabels)
                {
                    label.alpha = 1;
                    label.text = text;
                }
            }
            else
            {
                CountLabel.text = text;
            }

            foreach (var sprite in ResourceTypeSprites)
            {
                sprite.spriteName = string.Empty;
            }
            return;
        }

        // Thousands separator with no decimals: 12500 becomes "12,500" under a comma-grouping
        // culture.
        CountLabel.text = value.ToString("#,0");
        switch (resourceType)
        {
            case ResourceType.Money:
                foreach (var sprite in ResourceTypeSprites)
                {
                    sprite.spriteName = "DollorSign_Icon";
                }
                break;
            case ResourceType.Gem:
                foreach (var sprite in ResourceTypeSprites)
                {
                    sprite.spriteName = "Gem_Icon";
                }
                break;
            // Other resource types leave the sprites as they were.
            default:
                break;
        }
    }

    public void ShowDiscount(int realPrice, PurchaseType purchaseType, ResourceType resourceType)
    {
        if (DiscountCaption == null) 
        {
            return;
        }

        DiscountCaption.Show (realPrice, purchaseType, resourceType);
    }

    /// <summary>
    /// For other purchase types the large labels stay hidden and the small label keeps its old
    /// text; newText is ignored.
    /// </summary>
    public void UpdateCountText(string newText, PurchaseType purchaseType)
    {
        foreach (var label in LargeCountLabels)
        {
            label.alpha = 0;
        }
        CountLabel.gameObject.SetActive(true);

        if (purchaseType == PurchaseType.WatchAd || purchaseType == PurchaseType.RealMoney)
        {
            if (LargeCountLabels.Length > 0)
            {
                CountLabel.gameObject.SetActive(false);
                foreach (var label in LargeCountLabels)
                {
                    label.alpha = 1;
                    label.text = newText;
                }
            }
            else
            {
                CountLabel.text = newText;
            }

            foreach (var sprite in ResourceTypeSprites)
            {
                sprite.spriteName = string.Empty;
            }
        }
    }
}
