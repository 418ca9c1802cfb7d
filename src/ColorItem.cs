using System;

/// <summary>
/// A colour of a car or driver: whether the player owns it and whether it is the one in use.
/// </summary>
[Serializable]
public class ColorItem
{
    public int ColorIndex;
    public bool Available;
    public bool Selected;
}
