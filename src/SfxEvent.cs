/// <summary>
/// Sound-effect events; ItemPurchased and Confirm share the values of BuyItems and OkButton.
/// </summary>
public enum SfxEvent
{
    MissionCompleted,
    GameOver,
    BuyItems,
    OkButton,
    Cheers,
    ItemPurchased = BuyItems,
    Confirm = OkButton
}
