/*
 * Shows a price caption: a count with a currency unit for real money, a count with a video-ad word
 * for watching an ad, or a bare count with a gem or coin icon for coin purchases. Show activates
 * the object and clears old text and icon first; Close hides it.
 */
using UnityEngine;

public class PriceCaption : MonoBehaviour
{
    public UILabel CountLabel;

    public UISprite ResourceTypeSprite;


	public void Show(int count, PurchaseType purchaseType, ResourceType resourceType)
	{
	    this.gameObject.SetActive(true);

	    // Clearing first keeps an icon left by an earlier coin price off money and ad captions.
	    Reset();

        if (purchaseType == PurchaseType.RealMoney)
        {
            CountLabel.text = " " + count + " " + Localization.Get("MONEYUNIT");
        }
        else if (purchaseType == PurchaseType.WatchAd)
        {
            CountLabel.text = " " + count + " " + Localization.Get("VIDEO_AD");

        }else if (purchaseType == PurchaseType.Coin)
        {
            // Purchase types other than these three leave the caption empty, and resource types
            // other than Gem and Coin leave no icon.
            CountLabel.text = count.ToString();
            if (resourceType == ResourceType.Gem)
            {
                ResourceTypeSprite.spriteName = "Gem_Icon";
            }else if (resourceType == ResourceType.Coin)
            {
                ResourceTypeSprite.spriteName = "DollorSign_Icon";   
            }
        }
	}

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    private void Reset()
    {
        ResourceTypeSprite.spriteName = string.Empty;

        CountLabel.text = string.Empty;
    }
}
