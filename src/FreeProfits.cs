/*
 * Opens the game's social pages. Each public method first asks AndroidHelper to fire an implicit
 * VIEW intent at one app package, and if that call throws for any reason it opens a web address
 * with Application.OpenURL instead. The three methods share this pattern and differ only in URI,
 * package and fallback address.
 */
using UnityEngine;

public class FreeProfits : MonoBehaviour
{

    const string InstaUserName = "solvenia";
    const string FacebookName = "solvenia";
    const string TelegramChannelName = "solvenia";

    public void LikeInsta()
    {
            try
            {
                AndroidHelper.Instance.ImplicitIntentByPackage(string.Concat("http://instagram.com/_u/", InstaUserName), "com.instagram.android", "android.intent.action.VIEW");
            }
            catch
            {
                Application.OpenURL(string.Concat("http://instagram.com/",InstaUserName));
            }
    }

    public void LikeFacebook()
    {
        try
        {
            AndroidHelper.Instance.ImplicitIntentByPackage(string.Concat("fb://page/",FacebookName), "com.facebook.katana", "android.intent.action.VIEW");
        }
        catch
        {
            Application.OpenURL(string.Concat("https://www.facebook.com/",FacebookName));
        }
    }

    public void FollowTelegram()
    {
        try
        {
            //allow viewing of the channels without following.
            AndroidHelper.Instance.ImplicitIntentByPackage(string.Concat("http://telegram.me/", TelegramChannelName), "org.Telegram.messenger", "android.intent.action.VIEW");
        }
        catch
        {
            Application.OpenURL(string.Concat("http://telegram.me/", TelegramChannelName));
        }
    }
}
