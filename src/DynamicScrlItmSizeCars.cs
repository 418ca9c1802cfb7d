/*
 * When the car scroll centers on an item, this reads that item's CarId and asks the parent
 * CarDataView to select that car from the database.
 */
using UnityEngine;

public class DynamicScrlItmSizeCars : MonoBehaviour
{
    CarDataView _carDataView;

    void Awake()
    {
         _carDataView = GetComponentInParent<CarDataView>();
        GetComponent<UICenterOnChild>().onCenter += OnChildCenter;
    }

    void OnChildCenter(GameObject CenteredObject)
    {
        if (CenteredObject != null)
        {
            string carId = CenteredObject.GetComponent<CenterOnClickCars>().CarId;
            _carDataView.SelectCarFromDatabase(carId);
        }
    }
}
