/*
 * On Awake, sets the UITexture's main texture to NormalTexture or MoharamTexture according to
 * GameThemeManager's current theme. GameThemeManager.Instance must already be set, since it is
 * read directly.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class ThemeChangeTexture : MonoBehaviour
{
    public Texture NormalTexture;
    public Texture MoharamTexture;

    void Awake()
    {
        Texture tex = null;
        switch (GameThemeManager.Instance.CurrentTheme)
        {
            case GameThemeManager.Theme.Normal:
                tex = NormalTexture;
                break;
            case GameThemeManager.Theme.Moharam:
                tex = MoharamTexture;
                break;
        }
        GetComponent<UITexture>().mainTexture = tex;
    }
}
