using UnityEngine;

/// <summary>
/// An upgrade's button in the garage's upgrade list: a click centres the list on it, which shows
/// the upgrade.
/// </summary>
public class CenterOnClickUpgrades : MonoBehaviour
{
    public UpgradeType upgradeType;

    void OnClick()
    {
        GetComponentInParent<UICenterOnChild>().CenterOn(transform);
    }
}
