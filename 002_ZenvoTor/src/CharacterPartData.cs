using System;

/// <summary>
/// A part a driver can wear, such as a hair style, by name.
/// </summary>
[Serializable]
public class CharacterPartData
{
    public string Name;
}
