using UnityEngine;

/// <summary>
/// The discount offer that pops up on the common panel when the menu first opens after the basic
/// lessons; its close button closes it.
/// </summary>
public class DiscountManager : MonoBehaviour
{
    private void Start()
    {
        CommonPanel.AddChild(transform);
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
