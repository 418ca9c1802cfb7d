using UnityEngine;

/// <summary>
/// The dark background of the main menu's panels: it shows one panel at a time and remembers it.
/// </summary>
public class BlackBGPanel : MonoBehaviour
{
    public MenuControlBase LastPanel;

    public void ShowGaragePanel()
    {
        ShowPanel(MainMenuPanel.Garage);
    }

    public void ShowCarsPanel()
    {
        ShowPanel(MainMenuPanel.Cars);
    }

    public void ShowPanel(MainMenuPanel panel)
    {
        UIRoot root = GetComponentInParent<UIRoot>();
        MenuControlBase target;
        switch (panel)
        {
            case MainMenuPanel.Cars:
                target = root.GetComponentInChildren<CarsPanel>(true);
                break;
            case MainMenuPanel.Upgrade:
                target = root.GetComponentInChildren<UpgradePanel>(true);
                break;
            case MainMenuPanel.LevelSelector:
                target = root.GetComponentInChildren<LevelSelectorPanel>(true);
                break;
            case MainMenuPanel.Home:
                target = root.GetComponentInChildren<HomePanel>(true);
                break;
            default:
                // The achievements are reached from the garage.
                target = root.GetComponentInChildren<GaragePanel>(true);
                break;
        }
        gameObject.SetActive(true);
        LastPanel = target;
        target.Show();
    }
}
