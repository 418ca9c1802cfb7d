/// <summary>
/// A panel of the main menu; leaving it goes back to the owned car shown last.
/// </summary>
public class CarsPanel : MenuControlBase
{
    void OnDisable()
    {
        CarDataView.Instance.GotoOwnedCar();
    }
}
