using UnityEngine;

/// <summary>
/// The road's special events: a truck or a police car coming up from behind on a lane, one at a
/// time, as the difficulty curve sets them. A truck that comes while the player is on another
/// lane counts as dodged.
/// </summary>
public class SpecialEventManager : MonoBehaviour
{
    public static SpecialEventManager Instance;

    public CarIncoming TruckIncoming;
    public CarIncoming PoliceIncoming;

    void Awake()
    {
        Instance = this;
    }

    public void UpdateSetting(CarIncoming.CarIncomingType type, CarIncoming.CarIncomingSetting setting)
    {
        TruckIncoming.ApplySetting(type == CarIncoming.CarIncomingType.Truck ? setting : CarIncoming.CarIncomingSetting.DisabledSetting, OnTruckReady, OnIncomingCame);
        PoliceIncoming.ApplySetting(type == CarIncoming.CarIncomingType.Police ? setting : CarIncoming.CarIncomingSetting.DisabledSetting, OnPoliceReady, OnIncomingCame);
    }

    void OnTruckReady()
    {
        StartIfFree(TruckIncoming, PoliceIncoming);
    }

    void OnPoliceReady()
    {
        StartIfFree(PoliceIncoming, TruckIncoming);
    }

    void StartIfFree(CarIncoming incoming, CarIncoming other)
    {
        if (other.IsComming || GameManager.Instance.GameEnded)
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
