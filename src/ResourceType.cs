/// <summary>
/// Resources the player holds: coins, gems, XP and money; Coin is 0.
/// </summary>
public enum ResourceType
{
    Coin,
    Gem,
    Xp,
    Money
}
