/*
 * Tutorial step driven by the player car's level-failed event. It acts when the car failed while
 * at a park place without parking and braking can still be upgraded. It then counts a rejection in
 * the profile and, only the first time, pauses the game and offers to open the braking upgrade.
 */
using UnityEngine;

public class ParkPlaceRejectStep : TutorialStep
{
    bool _shownPopUp;
    CarLoadManager _carLoadManager;

    public ParkPlaceRejectStep() { }

    public void OnLevelFailed()
    {
        // The park place comes from a fresh lookup of the Player-tagged object, while the parked
        // flag comes from the CarLoadManager cached in Init.
        var currentParkPlace = GameObject.FindWithTag("Player").GetComponent<CarLoadManager>().CurrentParkPlace;

        if ((currentParkPlace != null) && (!_carLoadManager.Parked)
            && (!GameManager.Instance.CurrentCarStatus.CheckIfReachMaxLevel(UpgradeType.Braking)))
        {
            UserManager.Instance.userProfile.ParkPlaceRejected();

            // Once trained, later rejections are still counted and saved, but no popup is shown.
            if (UserManager.Instance.userProfile.ParkPlaceRejectTrained)
            {
                UserManager.Instance.SaveToFile(false);
                return;
            }

            UserManager.Instance.userProfile.ParkPlaceRejectTrained = true;
            UserManager.Instance.SaveToFile(false);

            GameManager.Instance.Pause();

            var message = Localization.Get("TUTORIAL_WEAK_BRAKE_DESC");

            EzMessageBox.Show(message, Localization.Get("TUTORIAL_WEAK_BRAKE"), EzMessageBox.ButtonsModes.YesNo)
                .OnResult = (EzMessageBox.Buttons result) =>
                {
                    if (result == EzMessageBox.Buttons.YesButton)
                    {
                        GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.Upgrade;
                        GameManager.Instance.UpgradePanelTargetUpgrade = UpgradeType.Braking;
                        GameManager.Instance.EndGame(false, EndGameReason.None, false);
                        LevelChange.LoadLevelAsync("MainMenu", true);

                    }
                    GameManager.Instance.Resume();
                };

            _shownPopUp = true;
        }
    }

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        return false;
    }

    public override void Init(CarMove carmove)
    {
        // Init must run before any level-failed event, since OnLevelFailed reads this cached
        // manager.
        _carLoadManager = UnityEngine.Object.FindObjectOfType<PlayerCar>().GetComponentInChildren<CarLoadManager>();

        _shownPopUp = false;

        _carLoadManager.GetComponent<CarScenarioManager>().OnLevelFailed += OnLevelFailed;
    }
}
