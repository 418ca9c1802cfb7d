/*
 * Keeps the current theme and the per-theme settings in a singleton that survives scene loads.
 * GetTheme returns the first ThemeSetting whose RelatedTheme matches, or null if none does. Each
 * DriverSetting maps customize items to a forced texture and material.
 */
using System.Linq;
using UnityEngine;

public class GameThemeManager : MonoBehaviour
{
    public static GameThemeManager Instance;

    public Theme CurrentTheme;
    public ThemeSetting[] Themes;

    public enum Theme
    {
        Normal,
        Moharam
    }

    [System.Serializable]
    public class ThemeSetting
    {
        public Theme RelatedTheme;
        public DriverSetting[] DriversSetting;

        public AudioClip[] MenuTracklist;
        public AudioClip[] InGameTracklist;
    }

    [System.Serializable]
    public class DriverSetting
    {
        public string Id;
        public ForceTexture[] ForceTextures;

        public Texture GetTexture(CustomizeItem item)
        {
            // The item needs an entry in ForceTextures: with no match, FirstOrDefault yields null
            // and reading Texture (or Material below) throws NullReferenceException.
            return ForceTextures.FirstOrDefault(x => x.Item == item).Texture;
        }

        public Material GetMaterial(CustomizeItem item)
        {
            return ForceTextures.FirstOrDefault(x => x.Item == item).Material;
        }
    }

    [System.Serializable]
    public class ForceTexture
    {
        public CustomizeItem Item;
        public Texture Texture;
        public Material Material;
    }

    public ThemeSetting GetTheme(Theme theme)
    {
        return Themes.FirstOrDefault(x => x.RelatedTheme == theme);
    }

    public ThemeSetting GetCurrentTheme()
    { 
        return GetTheme(CurrentTheme);
    }

    void Awake()
    {
        Instance = this;
        // Keeps the chosen theme across scenes; ThemeChangeTexture and ThemeObjectRoot read
        // CurrentTheme in their own Awake.
        DontDestroyOnLoad(gameObject);
    }

    public void ChangeThemeToNormal()
    {
        ChangeTheme(Theme.Normal);
    }

    public void ChangeThemeToMoharam()
    {
        ChangeTheme(Theme.Moharam);
    }

    public void ChangeTheme(Theme theme)
    {
        CurrentTheme = theme;
        // Every call lowers SplashController.LockLevel by one, even when the theme does not
        // change.
        SplashController.LockLevel -= 1;
    }
}
