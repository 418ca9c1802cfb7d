using UnityEngine;

/// <summary>
/// The player's car.
/// </summary>
public class PlayerCar : MonoBehaviour
{
    public Renderer BodyRenderer;

    /// <summary>
    /// Paints the body with a colour and the colour's texture.
    /// </summary>
    public void ChangeColor(Color color, Texture texture)
    {
        BodyRenderer.material.color = color;
        BodyRenderer.material.mainTexture = texture;
    }
}
