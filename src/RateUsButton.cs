/*
 * Rate button that removes itself at Start if the profile says the game was rated, and otherwise
 * with a probability of 0.5. A click opens the app's store page, marks the profile as rated, saves
 * it and removes the button. RateApp first sends an Android intent through UnityPlayer's current
 * activity with the package name from AndroidHelper, and on any exception opens a web page for
 * that package.
 */
using UnityEngine;

public class RateUsButton : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
        if (UserManager.Instance.userProfile.RatedGame || RandomHelper.Probability(0.5f))
	    {
	        Destroy(gameObject);
	        return;
	    }

    }

    void OnClick()
    {
        RateApp();
        UserManager.Instance.userProfile.RatedGame = true;
        UserManager.Instance.SaveToFile();
        Destroy(gameObject);
    }

    public static void RateApp()
    {
        // Kept as the package name if the AndroidHelper call throws before replacing it.
        var mypackageName = "com.ZenvoTor.Vaneti";
        try
        {
            mypackageName = AndroidHelper.Instance.GetPackageName();

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=" + mypackageName);
            // The intent uses the EDIT action on the store URI built above.
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.intent.action.EDIT", uriObject);
            currentActivity.Call("startActivity", intentObject);
        }
        catch
        {
            // Any exception in the try block ends here, with whatever package name was set before
            // it.
            Application.OpenURL("http://cafebazaar.ir/app/?id=" + mypackageName);
        }
    }
    
}
