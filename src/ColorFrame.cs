/*
 * Tints a background texture with the given colour forced fully opaque, and falls back to
 * DefaultTexture when no texture is passed.
 */
using UnityEngine;

public class ColorFrame : MonoBehaviour
{
    public UITexture Bg;
    public Texture DefaultTexture;

    public void Set(Color color,Texture texture)
    {
        color.a = 1f;
        Bg.color = color;
        if (texture != null)
        {
            Bg.mainTexture = texture;
        }
        else
        {
            Bg.mainTexture = DefaultTexture;
        }
    }
}
