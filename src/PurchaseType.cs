/// <summary>
/// How an item is paid for: game money, coins, real money or watching an ad.
/// </summary>
public enum PurchaseType
{
    GameMoney,
    Coin,
    RealMoney,
    WatchAd
}
