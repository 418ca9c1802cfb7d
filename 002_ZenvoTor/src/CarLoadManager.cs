using UnityEngine;

/// <summary>
/// The truck's load and where it stands: the park place it is on, if any.
/// </summary>
public class CarLoadManager : MonoBehaviour
{
    public ParkPlace CurrentParkPlace { get; private set; }

    public bool IsOnParkPlace
    {
        get { return CurrentParkPlace != null; }
    }

    void OnTriggerEnter(Collider other)
    {
        ParkPlace parkPlace = other.GetComponentInParent<ParkPlace>();
        if (parkPlace != null)
            CurrentParkPlace = parkPlace;
    }

    void OnTriggerExit(Collider other)
    {
        if (CurrentParkPlace != null && other.GetComponentInParent<ParkPlace>() == CurrentParkPlace)
            CurrentParkPlace = null;
    }
}
