using UnityEngine;

/// <summary>
/// Base of the main menu's panels.
/// </summary>
public class MenuControlBase : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close(bool animated = true)
    {
        gameObject.SetActive(false);
    }
}
