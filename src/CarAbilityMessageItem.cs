using UnityEngine;

/// <summary>
/// A line of the car-ability box: an ability's name and what it gains.
/// </summary>
public class CarAbilityMessageItem : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel AmountLabel;

    public void Show(UpgradeValue ability)
    {
        NameLabel.text = CarDataEntity.GetUpgradeName(ability.UpgradeType);
        AmountLabel.text = "+" + ability.Amount;
    }
}
