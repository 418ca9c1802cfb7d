/*
 * Lets a DynamicTexture convert implicitly to a Texture2D by loading it synchronously from
 * Address.
 */
using UnityEngine;

[System.Serializable]
public class DynamicTexture : DynamicResource<Texture2D>
{
    public static implicit operator Texture2D(DynamicTexture t)
    {
        return t.Load();
    }
}
