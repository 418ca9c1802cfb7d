using UnityEngine;

/// <summary>
/// The shared UI panel that pop-ups are shown on.
/// </summary>
public class CommonPanel : MonoBehaviour
{
    public static CommonPanel Instance;

    public static Transform Transform
    {
        get { return Instance.transform; }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shown over the menu while something loads, such as a video ad.
    /// </summary>
    public GameObject LoadingSprite;

    public void ShowLoadingSprite()
    {
        LoadingSprite.SetActive(true);
    }

    public void HideLoadingSprite()
    {
        LoadingSprite.SetActive(false);
    }

    public static void AddChild(Transform child)
    {
        child.SetParent(Instance.transform, false);
    }
}
