using UnityEngine;

/// <summary>
/// The blinking look of a car; Reset shows all its renderers again.
/// </summary>
public class BlinkVisual : MonoBehaviour
{
    public void Reset()
    {
        StopAllCoroutines();
        foreach (Renderer item in GetComponentsInChildren<Renderer>(true))
            item.enabled = true;
    }
}
