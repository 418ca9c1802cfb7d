/*
 * Fans analytics events out to two sinks, Unity Analytics and Fabric Answers, each wrapped as an
 * IAnalytic. Awake stores the instance, builds the sinks, logs the username and subscribes to
 * payments and scene loads. Each Log method rebuilds the sinks if the array is still null and then
 * forwards to every sink. Store purchases reach OnRecovery, which derives a price from the shop
 * configuration and logs it. Scene loads open and close ModeSession timers, whose play time is
 * reported when the session ends, if it lasted over a minute.
 */
using Fabric.Answers;
using Soomla.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
[Recovery]
public class AnalyticsIntegration:MonoBehaviour,IPaymentListener
{
    /// <summary>
    /// Every Awake overwrites this reference, so it points at the most recently woken component.
    /// </summary>
    public static AnalyticsIntegration Instance { get; private set; }
    /// <summary>
    /// At most one session is open at a time; the field is null between sessions.
    /// </summary>
    ModeSession currentSession;
    IAnalytic[] analytics;
    void Awake()
    {
        Instance = this;
        
        // The sinks must exist before the username loop indexes the array.
        SetupAnalytics();
        for (int i = 0; i < analytics.Length; i++)
            analytics[i].LogUsername(GameManager.Instance.UserName);

        PaymentHelper.RegisterPaymentListener(this);
        LevelChange.OnLevelChanging += BeforeLoadingLevel;
        SceneManager.sceneLoaded += SceneLoaded;
    }
    #region Game Life
    public void OnApplicationQuit()
    {
        // Submits any open session so that the last stretch of play is still reported.
        EndSession();
    }
    #endregion

    #region OnRecovery
    /// <summary>
    /// Static, so it can run before or without an instance; in that case it computes a price but
    /// logs nothing. Receipt and signature come out as null when extra lacks the keys.
    /// </summary>
    public static void OnRecovery(VirtualItem item, string payLoad, Dictionary<string, string> extra)
    {
        string localCurrency = "IRR";
        string signature = null;
        string originalJson = null;
        extra.TryGetValue("originalJson", out originalJson);
        extra.TryGetValue("signature", out signature);

        // Stays at 1 when the item has no price configuration.
        decimal itemPrice = 1;
        var itemConfig = ShopPrices.GetItemPriceBySoomlaItemID(item.ID);
        if (itemConfig != null)
        {
            System.Text.StringBuilder sbPrice = new System.Text.StringBuilder();
            // Keeps only digits and '.'. For example, "12,500" becomes "12500" and then 125000
            // after the multiply below. If no character is kept, Convert.ToDecimal gets an empty
            // string and throws FormatException.
            for (int i = 0; i < itemConfig.PriceAfterDiscount.Length; i++)
            {
                if (IsDecimalRelated(itemConfig.PriceAfterDiscount[i]))
                {
                    sbPrice.Append(itemConfig.PriceAfterDiscount[i]);
                }
            }
            itemPrice = Convert.ToDecimal(sbPrice.ToString());
            itemPrice *= 10;
        }
        if (Instance != null)
            Instance.LogPurchase(item.ItemId, itemPrice, localCurrency, GameManager.Instance.UserName, originalJson, signature);
    }
    #endregion

    #region Sshared Api
    /// <summary>
    /// Only writes a warning; all three arguments are ignored.
    /// </summary>
    public static void SendAddMonetization(string AdvertiseName, decimal price, string CurrencyCode)
    {
        Debug.LogWarning("Add monetization analytics not works currently for Analytics");
    }
    #region Handel Level
    void SceneLoaded(Scene loadedScene, LoadSceneMode loadSceneMode)
    {
        // Uses LevelChange.LoadedLevelName rather than the scene passed in.
        ModeSessionJobsOnLevelLoad(LevelChange.LoadedLevelName);
    }
    /// <summary>
    /// The event name carries the level number, one higher than the index. For example, index 4
    /// passed gives "New_Career_CompletedLevel_5". Statuses other than Passed and Failed send
    /// nothing.
    /// </summary>
    public void ReportCareerProgress(StoryLevelStatus status)
    {
        string eventName = string.Empty;
        if (status == StoryLevelStatus.Passed)
            eventName = "New_Career_CompletedLevel_";
        else if (status == StoryLevelStatus.Failed)
            eventName = "New_Career_FailedLevel_";
        else
            return;
        eventName += (GameManager.Instance.CareerModeLevelIndex + 1);
        LogCustomEvent(eventName, new Dictionary<string, object> { { "completed", status == StoryLevelStatus.Passed } });
    }
    public void ReportTutorialCompleted(bool completed)
    {
        string customEvent = "New_TutorialCompleted";
        LogCustomEvent(customEvent, new Dictionary<string, object> { { "completed", completed } });
    }
    public void ReportTutorialStarted()
    {
        string customEvent = "New_TutorialStarted";
        LogCustomEvent(customEvent, new Dictionary<string, object> { { "started", true } });
    }
    public void ReportTutorialStepCompleted(string step)
    {
        string customEvent = "New_StepCompleted";
        LogCustomEvent(customEvent, new Dictionary<string, object> { { "step", step } });
    }
    #endregion
    #region ReportQuality
    public void ReportQualitySuggest(QualityDefineHelper.Quality quality)
    {
        string customEvent = "QualitySuggest";
        var fields = new Dictionary<string, object>();
        fields.Add("quality", quality.ToString());
        LogCustomEvent(customEvent,fields);
    }
    #endregion
    #region Analytics Events
    public void LogScreenStartEvent(string screenName)
    {
        if (this.analytics == null)
            SetupAnalytics();
        for (int i = 0; i < analytics.Length; i++)
            analytics[i].LogScreenStart(screenName);
    }
    public void LogScreenEndEvent(string screenName)
    {
        if (this.analytics == null)
            SetupAnalytics();
        for (int i = 0; i < analytics.Length; i++)
            analytics[i].LogScreenEnd(screenName);
    }
    /// <summary>
    /// A null field set is replaced with an empty dictionary before it is forwarded.
    /// </summary>
    public void LogCustomEvent(string EventName, Dictionary<string, object> fields)
    {
        if (this.analytics == null)
            SetupAnalytics();

        if (fields == null)
            fields = new Dictionary<string, object>();
        for (int i = 0; i < analytics.Length; i++)
            analytics[i].LogCustomEvent(EventName, fields);
    }
    public void LogInGameBuy(string ItemName,string ItemType,float price,string currency,string username)
    {
        if (this.analytics == null)
            SetupAnalytics();
        for (int i = 0; i < analytics.Length; i++)
            analytics[i].LogInGameBuy(ItemName, ItemType, price, currency, username);
    }

    public void LogPurchase(string itemId, decimal price, string currency,string username,string recieptData,string signature)
    {
        if (this.analytics == null)
            SetupAnalytics();
        for (int i = 0; i < analytics.Length; i++)
            analytics[i].LogPurchase(itemId, price, currency, username, recieptData, signature);
    }
    
    #endregion
    #region Tools

    /// <summary>
    /// Accepts only ASCII digits and the dot, so commas, spaces, signs and currency text are
    /// dropped.
    /// </summary>
    static bool IsDecimalRelated(char x)
    {
        switch (x)
        {
            case '.':
            case '0':
            case '1':
            case '2':
            case '3':
            case '4':
            case '5':
            case '6':
            case '7':
            case '8':
            case '9':
                return true;
            default:
                return false;
        }
    }
    #endregion
    #region Level Event

    void BeforeLoadingLevel()
    {
        switch (LevelChange.LoadedLevelName)
        {
            case "TestLevel":
                break;
        }
    }

    /// <summary>
    /// Entering MainLevel closes any previous session first, so each level is timed separately.
    /// Game modes other than Classic and Career leave no session open.
    /// </summary>
    void ModeSessionJobsOnLevelLoad(string LoadedLevelName)
    {
        switch (LoadedLevelName)
        {
            case ModeSession.MainMenu:
                EndSession();
                break;
            case ModeSession.MainLevel:
                EndSession();
                if (GameManager.Instance.GameMode == GameMode.Classic)
                {
                    currentSession = new ModeSession(AnalyticsGameMode.Classic);
                }
                else if (GameManager.Instance.GameMode == GameMode.Career)
                {
                    currentSession = new ModeSession(AnalyticsGameMode.Career);
                }
                break;
        }
    }
    /// <summary>
    /// Clears the field after submitting so that one session is never reported twice.
    /// </summary>
    void EndSession()
    {
        if (currentSession != null)
        {
            currentSession.Submit();
            currentSession = null;
        }
    }
    #endregion

    /// <summary>
    /// Routes through the same path as OnMarketPurchase.
    /// </summary>
    void Purchase(PurchasableVirtualItem item, string payLoad, Dictionary<string, string> extra)
    {
        OnRecovery(item, payLoad, extra);
    }
    #endregion

    #region Setup
    void SetupAnalytics()
    {

        // Fixed order, Unity then Answers. Calling this again replaces both sink objects.
        analytics = new IAnalytic[2];
        analytics[0] = new UnityAnalytic();
        analytics[1] = new AnswersAnalytic();
    }
    #endregion

    #region IPaymentListener Methods
    public string[] GetHandledIds()
    {
        return null;
    }

    public void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        OnRecovery(item, payload, extra);
    }

    #endregion
}
#region Answers Analytic

public class AnswersAnalytic : IAnalytic
{
    public AnswersAnalytic() {
    }

    public void LogPurchase(string itemId, decimal price, string currency, string username)
    {
        // itemId fills two of the Answers arguments, and the username travels as a custom
        // attribute.
        Answers.LogPurchase(price, currency, true, itemId, null, itemId, new Dictionary<string, object>() { { "username", username } });
    }

    public void LogPurchase(string itemId, decimal price, string currency, string username, string recieptData, string signature)
    {
        // The receipt and signature are dropped; only the four-argument log is sent.
        LogPurchase(itemId, price, currency, username);
    }

    public void LogScreenStart(string screenName)
    {
        // Screens are reported to Answers as level start and level end events.
        Answers.LogLevelStart(screenName, null);
    }
    public void LogScreenEnd(string screenName)
    {
        Answers.LogLevelEnd(screenName, null, null, null);

    }
    public void LogCustomEvent(string EventName, Dictionary<string, object> customFields)
    {
        Answers.LogCustom(EventName, customFields);
    }
    public void LogInGameBuy(string ItemName, string ItemType, float price, string currency, string username)
    {
        var EventName = "InGameBuy";
        var CustomFild = new Dictionary<string, object>();
        CustomFild.Add("ResourceType", ItemType);
        CustomFild.Add("name", ItemName);
        CustomFild.Add("price", price);
        CustomFild.Add("currency", currency);
        CustomFild.Add("username", username);
        LogCustomEvent(EventName, CustomFild);
    }
    public void LogUsername(string username)
    {
        // Answers receives the username as a custom "UserIdentity" event, whereas UnityAnalytic
        // sets it as the user id.
        var EventName = "UserIdentity";
        var CustomFild = new Dictionary<string, object>();
        CustomFild.Add("username", username);
        LogCustomEvent(EventName, CustomFild);
    }
}
#endregion
/// <summary>
/// Times one play session. The two constants are the scene names that ModeSessionJobsOnLevelLoad
/// switches on.
/// </summary>
public class ModeSession
{
    DateTime StartTime;
    AnalyticsGameMode gameMode = AnalyticsGameMode.MainMenu;

    public const string MainMenu = "MainMenu";
    public const string MainLevel = "MainLevel";

    public ModeSession(AnalyticsGameMode mode)
    {
        gameMode = mode;
        StartTime = DateTime.Now;
    }
    public AnalyticsGameMode CurrentGameMode
    {
        get
        {
            return gameMode;
        }
    }
    /// <summary>
    /// Sessions of one minute or less are dropped. A 3.5-minute Classic session logs "Classic
    /// Session" with TimePlayed 3.5 and writes a debug line.
    /// </summary>
    public void Submit()
    {
        DateTime end = DateTime.Now;
        float m = (float)(end - StartTime).TotalMinutes;
        if (m > 1)
        {
            if (AnalyticsIntegration.Instance != null)
                AnalyticsIntegration.Instance.LogCustomEvent(gameMode + " Session", new Dictionary<string, object> { { "TimePlayed", m } });
            Debug.unityLogger.Log(gameMode + " Submited");
        }

    }

}
#region Unity Analytic
public class UnityAnalytic : IAnalytic
{
    public UnityAnalytic() {
    }
    public void LogPurchase(string itemId, decimal price, string currency, string username)
    {
        // Username is ignored; only the item id, price and currency go to Analytics.Transaction.
        Analytics.Transaction(itemId, price, currency);
    }

    public void LogPurchase(string itemId, decimal price, string currency, string username, string recieptData, string signature)
    {
        LogPurchase(itemId, price, currency, username);
    }

    public void LogScreenStart(string screenName)
    {
        // Screen changes become custom events carrying a ScreenName field.
        var customEventName = "Screen Start";
        var fildes = new Dictionary<string, object>();
        fildes.Add("ScreenName", screenName);
        LogCustomEvent(customEventName, fildes);
    }

    public void LogScreenEnd(string screenName)
    {
        var customEventName = "Screen End";
        var fildes = new Dictionary<string, object>();
        fildes.Add("ScreenName", screenName);
        LogCustomEvent(customEventName, fildes);
    }

    public void LogCustomEvent(string EventName, Dictionary<string, object> customFields)
    {
        Analytics.CustomEvent(EventName, customFields);
    }
    public void LogInGameBuy(string ItemName,string ItemType,float price,string currency,string username)
    {
        var EventName = "InGameBuy";
        var CustomFild = new Dictionary<string, object>();
        CustomFild.Add("ResourceType", ItemType);
        CustomFild.Add("name", ItemName);
        CustomFild.Add("price", price);
        CustomFild.Add("currency", currency);
        CustomFild.Add("username", username);
        LogCustomEvent(EventName, CustomFild);
    }
    public void LogUsername(string username)
    {
        // Sets the Unity Analytics user id directly instead of sending an event.
        Analytics.SetUserId(username);
    }
}
#endregion
