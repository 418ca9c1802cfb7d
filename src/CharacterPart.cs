/// <summary>
/// A driver's part that is a mesh of its own, chosen by name under the part's root.
/// </summary>
public enum CharacterPart
{
    Hair,
    Beard,
    Mustache,
    Shoes,
    Scarf
}
