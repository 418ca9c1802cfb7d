using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The road's special events: a truck or a police car coming up from behind on a lane, one at a
/// time, as the difficulty curve sets them. Each can be toggled off (during lessons), and all stay
/// off while the lock level is above zero. A truck that comes while the player is on another lane
/// counts as dodged.
/// </summary>
public class SpecialEventManager : MonoBehaviour
{
    public static SpecialEventManager Instance;

    public CarIncoming TruckIncoming;
    public CarIncoming PoliceIncoming;

    private bool _truckEnabled = true;
    private bool _policeEnabled = true;
    private int _lockLevel;

    void Awake()
    {
        Instance = this;
    }

    public void UpdateSetting(CarIncoming.CarIncomingType type, CarIncoming.CarIncomingSetting setting)
    {
        Apply(TruckIncoming, type == CarIncoming.CarIncomingType.Truck ? setting : CarIncoming.CarIncomingSetting.DisabledSetting, OnTruckReady);
        Apply(PoliceIncoming, type == CarIncoming.CarIncomingType.Police ? setting : CarIncoming.CarIncomingSetting.DisabledSetting, OnPoliceReady);
    }

    /// <summary>
    /// The listeners are taken off first, so each is registered once however often a setting is
    /// applied.
    /// </summary>
    void Apply(CarIncoming incoming, CarIncoming.CarIncomingSetting setting, UnityAction onReady)
    {
        incoming.ApplySetting(CarIncoming.CarIncomingSetting.DisabledSetting, onReady, OnIncomingCame);
        if (setting.Enabled)
            incoming.ApplySetting(setting, onReady, OnIncomingCame);
    }

    public void ToggleTruckIncoming(bool state)
    {
        _truckEnabled = state;
    }

    public void TogglePoliceIncoming(bool state)
    {
        _policeEnabled = state;
    }

    public void IncreaseLockLevel()
    {
        _lockLevel++;
    }

    public void DecreaseLockLevel()
    {
        _lockLevel--;
    }

    /// <summary>
    /// Takes both incoming cars off the road and clears their alarms.
    /// </summary>
    public void DestroyAllEvents()
    {
        TruckIncoming.DestroyComming();
        PoliceIncoming.DestroyComming();
    }

    void OnTruckReady()
    {
        StartIfFree(TruckIncoming, PoliceIncoming, _truckEnabled);
    }

    void OnPoliceReady()
    {
        StartIfFree(PoliceIncoming, TruckIncoming, _policeEnabled);
    }

    void StartIfFree(CarIncoming incoming, CarIncoming other, bool enabled)
    {
        if (!enabled || _lockLevel > 0 || other.IsComming || GameManager.Instance.GameEnded)
            incoming.CancelComming();
        else
            incoming.StartComing();
    }

    void OnIncomingCame()
    {
        if (TruckIncoming.IsComming && !TruckIncoming.IsOnPlayerLine())
        {
            GameManager.Instance.TotalDodgeTrucks++;
            GameManager.Instance.OnDodgeTruck();
        }
    }
}
