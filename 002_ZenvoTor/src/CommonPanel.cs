using UnityEngine;

/// <summary>
/// The shared UI panel that pop-ups are shown on.
/// </summary>
public class CommonPanel : MonoBehaviour
{
    public static CommonPanel Instance;

    void Awake()
    {
        Instance = this;
    }

    public static void AddChild(Transform child)
    {
        child.SetParent(Instance.transform, false);
    }
}
