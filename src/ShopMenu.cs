using System;
using UnityEngine;

/// <summary>
/// The menu's wallet bar: the counters of the player's resources, which a reward flies to.
/// </summary>
public class ShopMenu : MonoBehaviour
{
    public static ShopMenu Instance;

    public UIResourceManager[] ResourceManagers;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Sends the effect from a world position to the counter of the resource, which then counts
    /// to the new amount; onFinish runs after it.
    /// </summary>
    public void UpdateResourceWithEffect(ResourceType type, Vector3 position, Action onFinish = null)
    {
        foreach (UIResourceManager manager in ResourceManagers)
        {
            if (manager.ResourceType == type)
            {
                manager.PlayParticleAndUpdateUI(position, onFinish);
                return;
            }
        }
        if (onFinish != null)
            onFinish();
    }
}
