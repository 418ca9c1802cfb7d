using UnityEngine;

/// <summary>
/// A car's button in the garage's car list: a click centres the list on it, which shows the car.
/// </summary>
public class CenterOnClickCars : MonoBehaviour
{
    public string CarId;

    void OnClick()
    {
        GetComponentInParent<UICenterOnChild>().CenterOn(transform);
    }
}
