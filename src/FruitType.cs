/// <summary>
/// Fruit kinds, with None and Any as 0 and 1 before the actual fruits.
/// </summary>
public enum FruitType
{
    None,
    Any,
    Apple,
    Orange,
    Watermelon,
    Banana
}
