using UnityEngine;

/// <summary>
/// The garage's view of the player's cars.
/// </summary>
public class CarDataView : MonoBehaviour
{
    public static CarDataView Instance;

    public CarAbilityWindow AbilityWindow;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Leaves the upgrade preview: the abilities show the car as it is.
    /// </summary>
    public void NormalMode()
    {
        AbilityWindow.SwitchNormalMode();
    }
}
