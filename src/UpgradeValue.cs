/*
 * Serializable pair of an upgrade type and an integer amount, set through the constructor or the
 * public fields.
 */
using System;

[Serializable]
public class UpgradeValue
{
    public UpgradeType UpgradeType;
    public int Amount;

    public UpgradeValue(UpgradeType upgradeType, int amount)
    {
        this.UpgradeType = upgradeType;
        this.Amount = amount;
    }
}
