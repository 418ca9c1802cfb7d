/// <summary>
/// The main menu's upgrade panel: Focused while it is shown, and the last upgrade bought on it.
/// </summary>
public class UpgradePanel : MenuControlBase
{
    public bool Focused { get; private set; }
    public UpgradeType LastUpgrade { get; set; }

    public override void Show()
    {
        base.Show();
        Focused = true;
    }

    public override void Close(bool animated = true)
    {
        Focused = false;
        CarDataView.Instance.NormalMode();
        base.Close(animated);
    }
}
