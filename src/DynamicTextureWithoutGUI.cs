/*
 * Converts implicitly to Texture2D by loading synchronously from Address, exactly like
 * DynamicTexture.
 */
using UnityEngine;

[System.Serializable]
public class DynamicTextureWithoutGUI : DynamicResource<Texture2D>
{
    public static implicit operator Texture2D(DynamicTextureWithoutGUI t)
    {
        return t.Load();
    }
}
