using UnityEngine;

/// <summary>
/// What happens to the player's car beyond a plain hit: a heavy truck crushes it, which wrecks it
/// at once.
/// </summary>
public class SpecialPlayerEvents : MonoBehaviour
{
    public void Crushed()
    {
        if (GameManager.Instance.GameEnded)
            return;
        GetComponent<CarAnimationManager>().PlayCrushAnimation();
        GetComponent<PlayerCar>().ShakeCamera(2);
        GameManager.Instance.CurrentHealth = 0;
    }
}
