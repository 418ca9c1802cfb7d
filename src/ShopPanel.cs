using UnityEngine;

/// <summary>
/// The shop's window, with a tab for each kind of goods.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public static ShopPanel Instance;

    public UITabController TabController;
    public int GemTabIndex;

    void Awake()
    {
        Instance = this;
    }

    public void SwitchToGemTab()
    {
        TabController.ChangeTab(GemTabIndex);
    }
}
