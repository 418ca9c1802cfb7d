/*
 * Wraps the Unity player's current Android activity and three Java helper classes behind one
 * lazily created instance. Each public method forwards to a static Java method and passes the
 * activity as its first argument. Several methods return early, or return false or null, when not
 * running on Android. The others have no platform check and depend on the constructor having
 * filled the fields on Android.
 */
using UnityEngine;

public class AndroidHelper
{
	private static AndroidHelper instance;
	private AndroidJavaObject activity;
	private AndroidJavaClass pluginClass;
	private AndroidJavaClass bridgeClass;
	private AndroidJavaClass googleClass;
	/// <summary>
	/// Off Android this returns at once and leaves every field null. The activity is fetched before
	/// the Java classes because every later call passes it as the first argument.
	/// </summary>
	private AndroidHelper ()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		this.activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		
		pluginClass = new AndroidJavaClass ("com.zenvotor.androidhelpers.Bridge");
		googleClass = new AndroidJavaClass ("com.zenvotor.androidhelpers.GCMBridge");
		bridgeClass = new AndroidJavaClass ("com.zenvotor.androidbridge.Bridge");
	}
	
	/// <summary>
	/// Built on first access and reused afterwards, so the constructor's platform check and Java
	/// lookups run once per process.
	/// </summary>
	public static AndroidHelper Instance {
		get {
			if (instance == null) {
				instance = new AndroidHelper ();
			}
			return instance;
		}
	}
	
	public AndroidJavaObject GetCurrentActivity ()
	{
		return this.activity;
	}
	
	/// <summary>
	/// The Java call runs through runOnUiThread, so it executes on the activity's UI thread and not
	/// on the calling thread; the lambda captures message for that later run.
	/// </summary>
	public void Toast (string message)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		this.activity.Call ("runOnUiThread", new AndroidJavaRunnable (() => 
		{
			pluginClass.CallStatic ("Toast", activity, message);
		}));
	}
	
	public void Viberate ()
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		pluginClass.CallStatic ("Viberate", activity);
	}
	
    public void ShowNotification(string Title, string Message, int id = 1)
    {
        if (Application.platform != RuntimePlatform.Android)
            return;
        // A null is passed as the final Java argument after id.
        pluginClass.CallStatic("ShowNotification", activity, Title, Message, id, null);
    }

    /// <summary>
    /// DelayMs goes to Java as a long. GetNotificationTag reads a string extra named NotifTag from
    /// the activity's intent.
    /// </summary>
    public void ShowNotificationWithDelay(string Title, string Message, string NotifTag, int id, long DelayMs)
    {
        if (Application.platform != RuntimePlatform.Android)
            return;
        pluginClass.CallStatic("ShowNotificationDelayed", activity, Title, Message, NotifTag, id, DelayMs);
    }

    public void CancelDelayedNotif(string Title, string Message, int id)
    {
        if (Application.platform != RuntimePlatform.Android)
            return;
        pluginClass.CallStatic("CancelDelaydNotif", activity, Title, Message, id);
    }
	
	public void StartAlarm (string Title, string Content)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		pluginClass.CallStatic ("StartAlarm", activity, Title, Content);
	}
	
	/// <summary>
	/// Off Android this returns false without touching pluginClass.
	/// </summary>
	public bool IsAppInstalled (string Uri)
	{
		if (Application.platform != RuntimePlatform.Android)
			return false;
		return pluginClass.CallStatic<bool> ("appInstalledOrNot", activity, Uri);
	}
	
	/// <summary>
	/// Off Android this returns null.
	/// </summary>
	public string GetCertificateCode ()
	{
		if (Application.platform != RuntimePlatform.Android)
			return null;
		return pluginClass.CallStatic<string> ("GetCertificate", activity);
	}
	
	public void RestartApp (int delay)
	{
		if (Application.platform != RuntimePlatform.Android)
			return;
		pluginClass.CallStatic ("Restart", activity, delay);
	}
	
	/// <summary>
	/// There is no platform check here or in any method below it, so these calls need the fields
	/// the constructor sets on Android.
	/// </summary>
	public int GetVersionCode ()
	{
		return pluginClass.CallStatic<int> ("GetVersionCode", activity);
	}

    public string GetPackageName()
    {
        return pluginClass.CallStatic<string>("GetPackageName", activity);
    }
	
	public string GetInternalDir ()
	{
		return pluginClass.CallStatic<string> ("GetInternalDir", activity);
	}
	
	public string GetExternalDir ()
	{
		return pluginClass.CallStatic<string> ("GetExternalDir", activity);
	}
	
	/// <summary>
	/// Both checks must pass: a false HttpWebRequestSender.IsInternetAvailable returns false before
	/// the Java call is made.
	/// </summary>
	public bool IsInternetAvailable ()
	{
		if (!HttpWebRequestSender.IsInternetAvailable)
			return false;
		return pluginClass.CallStatic<bool> ("IsInternetAvailable", activity);
	}
	
	public bool IsGooglePlayAvailable ()
	{
		return googleClass.CallStatic<bool> ("CheckGPService", activity);
	}
	
	public string RegisterGoogleMessageCloud ()
	{
		// The sender id is sent to Register as a fixed string, and the Java result is returned
		// unchanged.
		return googleClass.CallStatic<string> ("Register", activity, "YOUR_GCM_SENDER_ID");
	}
	
	public void UpdateLastTimePlayed ()
	{
		pluginClass.CallStatic ("UpdateLastTimePlayed", activity);
	}
	
	/// <summary>
	/// The Java call receives title, content, subject in that order, which differs from this
	/// method's parameter order.
	/// </summary>
	public void ShareText(string subject, string title, string content)
    {
        bridgeClass.CallStatic("shareText", activity, title, content, subject);
    }


    public void ShareImage (string path, string shareText)
	{
		pluginClass.CallStatic ("ShareImage", activity, path, shareText);
	}
	
	public void PutIntPrefrences (string FileName, string key, int value)
	{
		pluginClass.CallStatic ("PutIntPrefrences", activity, FileName, key, value);
	}
	
	public int ReadIntPrefrences (string FileName, string key)
	{
		return pluginClass.CallStatic<int> ("ReadIntPrefrences", activity, FileName, key);
	}

    public void PutStringPrefrences(string FileName, string key, string value)
    {
        pluginClass.CallStatic("PutStringPrefrences", activity, FileName, key, value);
    }

    public string ReadStringPrefrences(string FileName, string key)
    {
        return pluginClass.CallStatic<string>("ReadStringPrefrences", activity, FileName, key);
    }

    public void ImplicitIntent(string Uri, string IntentAction , string extras)
    {
        pluginClass.CallStatic("ImplicitIntent", activity, Uri, IntentAction, extras);
    }
	
    public void ImplicitIntentByPackage(string Uri, string PackageName, string Action = "android.intent.action.VIEW")
    {
        // Action defaults to android.intent.action.VIEW and is passed before PackageName, the
        // reverse of the parameter order.
        pluginClass.CallStatic("ImplicitIntentByPackageName", activity, Uri, Action, PackageName);
	}

    /// <summary>
    /// The Java call takes id first, then url and filepath. The same id is the key for
    /// GetDownloadProgress and CancelDownload.
    /// </summary>
    public void DownloadInBackground(string url, string filepath, string id, bool cacheService = false, bool silent = false)
    {
        pluginClass.CallStatic("DownloadInBackground", activity, id, url, filepath, cacheService, silent);
    }

    public float GetDownloadProgress(string id)
    {
        return pluginClass.CallStatic<float>("GetDownloadProgress", activity, id);
    }

    public void CancelDownload(string id)
    {
        pluginClass.CallStatic("CancelDownload", activity, id);
    }

    public bool HavePremission(string permission)
    {
        return pluginClass.CallStatic<bool>("HavePermission", activity, permission);
    }

    /// <summary>
    /// Shortcut for HavePremission with the write-external-storage permission string.
    /// </summary>
    public bool HaveStoragePermission()
    {
        return HavePremission("android.permission.WRITE_EXTERNAL_STORAGE");
    }

    public bool HaveReadPhonePermission()
    {
        return HavePremission("android.permission.READ_PHONE_STATE");
    }

    /// <summary>
    /// rationaleMessage, Ok and Cancel are passed through unchanged to the Java RequestPermission
    /// call.
    /// </summary>
    public void RequestPermission(string permission, string rationaleMessage, string Ok, string Cancel)
    {
        pluginClass.CallStatic("RequestPermission", activity, permission,rationaleMessage, Ok, Cancel);
    }

    public void RequestStoragePermission(string rationaleMessage, string Ok, string Cancel)
    {
        RequestPermission("android.permission.WRITE_EXTERNAL_STORAGE", rationaleMessage, Ok, Cancel);
    }

    public void RequestReadPhonePermission(string rationaleMessage, string Ok, string Cancel)
    {
        RequestPermission("android.permission.READ_PHONE_STATE", rationaleMessage, Ok, Cancel);
    }

    public string GetNotificationTag()
    {
        // Android's getStringExtra returns null when the launching intent has no NotifTag extra.
        AndroidJavaObject intent = activity.Call<AndroidJavaObject>("getIntent");
        return intent.Call<string>("getStringExtra", "NotifTag");
    }
}
