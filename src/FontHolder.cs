using UnityEngine;

/// <summary>
/// Holds the fonts of the game's languages.
/// </summary>
public class FontHolder : MonoBehaviour
{
    public static FontHolder Instance;

    public UIFont FarsiFont;
    public UIFont EnglishFont;

    void Awake()
    {
        Instance = this;
    }
}
