/// <summary>
/// Parts of a character's look that can be customized; Skin is the default.
/// </summary>
public enum CustomizeItem
{
    Skin,
    Hair,
    HairColor,
    Beard,
    Mustache,
    Shirt,
    Pants,
    Shoes,
    ShoesColor,
    Scarf,
    ScarfColors
}
