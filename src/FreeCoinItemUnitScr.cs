/*
 * One entry of a free-coin list for a social follow reward. SetCheck switches between two states.
 * The done state uses the followed colour and a done text and hides the coin amount and resource
 * icon. The pending state uses the first colour and a call-to-action text and shows the amount.
 * The text key depends on the prize type.
 */
using UnityEngine;

public class FreeCoinItemUnitScr : MonoBehaviour
{
    public PrizeType type;
    public UISprite sprite;
    public UILabel followLable;
    public UILabel label;
    public UISprite ResourceUnitSprite;

    public Color FirstColor;
    public Color FollowedColor;

    public void SetCheck(bool state)
    {
        followLable.color = state ? FollowedColor : FirstColor;
        label.gameObject.SetActive(!state);
        ResourceUnitSprite.gameObject.SetActive(!state);
        if (state)
        {
            // Each type has its own wording, e.g. PrizeType.Telegram reads JOINED when done and
            // JOIN_GROUP when not. An unknown type logs an error and keeps the old text.
            switch (type)
            {
                case PrizeType.Facebook:
                    followLable.text = Localization.Get("LIKED");
                    break;
                case PrizeType.Telegram:
                    followLable.text = Localization.Get("JOINED");
                    break;
                case PrizeType.Instagram:
                    followLable.text = Localization.Get("FOLLOWING");
                    break;
                default: Debug.LogError("out of types");
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case PrizeType.Facebook:
                    followLable.text = Localization.Get("LIKE_US");
                    break;
                case PrizeType.Telegram:
                    followLable.text = Localization.Get("JOIN_GROUP");
                    break;
                case PrizeType.Instagram:
                    followLable.text = Localization.Get("FOLLOW_US");
                    break;
                default: Debug.LogError("out of types");
                    break;
            }
        }
    }

    public void SetCoinCount(int count)
    {
        label.text = count.ToString();
    }

    public enum PrizeType
    {
        Instagram,
        Telegram,
        Facebook
    }
}
