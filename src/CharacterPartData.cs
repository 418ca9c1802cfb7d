using System;

/// <summary>
/// A part a driver can wear, such as a hair style, by name, and its price.
/// </summary>
[Serializable]
public class CharacterPartData
{
    public string Name;
    public safeInt Cost;
    public ResourceType priceUnit;
}
