/*
 * Each method reports one kind of event. LogCustomEvent carries free-form fields in a dictionary,
 * and LogPurchase takes a decimal price where LogInGameBuy takes a float.
 */
using System.Collections.Generic;

/// <summary>
/// An analytics service that AnalyticsIntegration reports to.
/// </summary>
public interface IAnalytic
{
    void LogUsername(string username);

    void LogScreenStart(string screenName);

    void LogScreenEnd(string screenName);

    void LogCustomEvent(string eventName, Dictionary<string, object> fields);

    void LogInGameBuy(string itemName, string itemType, float price, string currency, string username);

    void LogPurchase(string itemId, decimal price, string currency, string username, string recieptData, string signature);
}
