/*
 * Adds the coin's Value to the running in-game coin total through int casts, then refreshes the
 * HUD count and plays the gain animation.
 */
using UnityEngine;

public class Coin : Bonus
{
    public safeInt Value = 1;

    protected override void Obtain(Collider catcher)
    {
        GameManager instance = GameManager.Instance;
        instance.InGameCoin = (safeInt)((int)instance.InGameCoin + (int)Value);
        HUDPanel.Instance.HudDisplay.UpdateCoin();
        HUDPanel.Instance.HudDisplay.ShowCoinIncreaseAnimation((int)Value);
    }
}
