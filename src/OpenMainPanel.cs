/*
 * Picks which main-menu panel to show when this object is enabled, using GameManager's requested
 * panel. For a player who has not played yet and has not finished the basic tutorial, it instead
 * uses the first tutorial step still marked unlearned. Shared GameManager fields carry the request
 * in and are partly reset here, and the static LastTutorialStepRunning marks the final tutorial
 * step for other code. Outside the MainMenu scene it simply shows the panel assigned in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



public class OpenMainPanel : MonoBehaviour
{
    public GameObject BottomDashboard;
    public GameObject UpgradeBottomDashboard;
    public MenuGuiding StroyModeGuiding;
    public MenuGuiding AchievementGuiding;
    public static bool LastTutorialStepRunning;
    public MenuControlBase panel;
 
	void OnEnable()
	{
        if(!GameManager.Instance.NotPlayedYet)
        {
            if (SceneManager.GetActiveScene().name == "MainMenu")
            {
                // A returning player in MainMenu gets a 0.2 second delay before the panel check; a
                // first-time player, or any other scene, runs it at once.
                Invoke("CheckMainPanel", 0.2f);
                return;
            }   
        }
        CheckMainPanel();
    }

    private void CheckMainPanel()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            UIRoot mainUi = FindObjectOfType<UIRoot>();
            
            // Tutorial flags are checked in order and the first unlearned step wins: for example,
            // GarageLearned true and BuyCarLearned false routes to the Cars panel.
            if (UserManager.Instance.userProfile.BasicLearnsCompleted == false && GameManager.Instance.NotPlayedYet == true)
            {
                if (UserManager.Instance.userProfile.GarageLearned == false)
                {
                    GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.Garage;
                }
                else if(UserManager.Instance.userProfile.BuyCarLearned == false)
                {
                    GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.Cars;
                }
                else if (UserManager.Instance.userProfile.Level1Learned == false)
                {
                    GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.Garage;
                    // Turns the story-mode guide on half a second after the garage panel is
                    // requested.
                    Invoke("ShowStoryModeGuide", 0.5f);
                }
                else if (UserManager.Instance.userProfile.UpgradeLearned == false)
                {
                    LastTutorialStepRunning = true;
                    GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.Upgrade;
                    GameManager.Instance.UpgradePanelTargetUpgrade = UpgradeType.Capacity;
                }
            }
            var home = mainUi.GetComponentInChildren<HomePanel>(true);

            if (GameManager.Instance.OnMainMenuShowPanel == MainMenuPanel.Upgrade)
            {
                panel = mainUi.GetComponentInChildren<UpgradePanel>(true);
                TweenAlpha MainTab = BottomDashboard.GetComponent<TweenAlpha>();
                TweenAlpha UpgradeTab = UpgradeBottomDashboard.GetComponent<TweenAlpha>();
                // Fades the main bottom bar out only if it is at least partly visible, and fades
                // the upgrade bar in only if it is not yet fully shown.
                if (MainTab.value > 0)
                {
                    MainTab.PlayReverse();
                }
                if (UpgradeTab.value < 1)
                {
                    UpgradeTab.PlayForward();
                }
                home.ShowPanelAfterAnimation(panel);
                return;
            }
            else if (GameManager.Instance.OnMainMenuShowPanel == MainMenuPanel.LevelSelector)
            {
                panel = mainUi.GetComponentInChildren<LevelSelectorPanel>(true);
                home.ShowPanelAfterAnimation(panel);
                return;
            }
            else if (GameManager.Instance.OnMainMenuShowPanel == MainMenuPanel.Garage)
            {
                panel = mainUi.GetComponentInChildren<GaragePanel>(true);
                home.ShowPanelAfterAnimation(panel);
                return;
            }
            else if (GameManager.Instance.OnMainMenuShowPanel == MainMenuPanel.Cars)
            {
                panel = mainUi.GetComponentInChildren<CarsPanel>(true);
                CarDataView carDV = mainUi.GetComponent<CarDataView>();
                carDV.FilterCarButtons(GameManager.Instance.CarsPanelTargetType);
                // Resets the car filter to Car after use, so a later visit without a new request
                // shows cars.
                GameManager.Instance.CarsPanelTargetType = CarDataView.PlayerCarType.Car;
                home.ShowPanelAfterAnimation(panel);
                return;
            }
            else if (GameManager.Instance.OnMainMenuShowPanel == MainMenuPanel.Achievement)
            {
                // The achievement request opens the garage panel, then switches on the achievement
                // guide after 0.5 seconds.
                panel = mainUi.GetComponentInChildren<GaragePanel>(true);
                home.ShowPanelAfterAnimation(panel);
                Invoke("ShowAchievementGuide", 0.5f);
                return;
            }
            else
            {
                var blackBG = mainUi.GetComponentInChildren<BlackBGPanel>(true);
                // For any other request, the current panel is recorded as the black background's
                // last panel and then shown below.
                blackBG.LastPanel = panel;
            }
        }
        panel.Show();
    }
    private void ShowStoryModeGuide()
    {
        StroyModeGuiding.gameObject.SetActive(true);
    }
    private void ShowAchievementGuide()
    {
        AchievementGuiding.gameObject.SetActive(true);
    }
    
}
