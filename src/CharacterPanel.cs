/// <summary>
/// The main menu's panel of the drivers: browse, buy and select.
/// </summary>
public class CharacterPanel : MenuControlBase
{
}
