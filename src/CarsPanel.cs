using System.Collections;
using UnityEngine;

/// <summary>
/// A panel of the main menu; leaving it goes back to the owned car shown last.
/// </summary>
public class CarsPanel : MenuControlBase
{
    /// <summary>
    /// The cars' list centres on the car shown before, once it has centred itself on the
    /// nearest car.
    /// </summary>
    public override void Show()
    {
        string carId = CarDataView.Instance.SelectedCarId;
        base.Show();
        StartCoroutine(CenterOnCar(carId));
    }

    IEnumerator CenterOnCar(string carId)
    {
        yield return null;
        foreach (CenterOnClickCars car in GetComponentsInChildren<CenterOnClickCars>())
            if (car.CarId == carId)
                car.GetComponentInParent<UICenterOnChild>().CenterOn(car.transform);
    }

    void OnDisable()
    {
        CarDataView.Instance.GotoOwnedCar();
    }
}
