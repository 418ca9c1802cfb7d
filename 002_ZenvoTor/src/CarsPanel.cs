using System.Collections;
using UnityEngine;

/// <summary>
/// A panel of the main menu: the cars' list. Shown, the list centres on the car that was shown,
/// once it has centred itself on the nearest car.
/// </summary>
public class CarsPanel : MenuControlBase
{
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
}
