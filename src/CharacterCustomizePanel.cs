/// <summary>
/// The drivers' panel part that customises the selected driver's parts and colours.
/// </summary>
public class CharacterCustomizePanel : MenuControlBase
{
}
