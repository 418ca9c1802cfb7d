/*
 * Tutorial step that reacts only to the player car's time-expired event, never to DoStep. It acts
 * once the game has ended, the power upgrade is not maxed and the result panel animation has
 * finished. It then records the lesson in the profile, pauses the game and offers to jump to the
 * power upgrade.
 */
using System;

public class LowSpeedStep : TutorialStep
{
    bool _shownPopUp;
    StoryResultPanel _storyResultPanel;

    public LowSpeedStep()
    {
    }

    public void OnTimeExpired()
    {
        if (_storyResultPanel == null)
        {
            // Looked up once, including inactive children, and cached for later events.
            _storyResultPanel = UnityEngine.Object.FindObjectOfType<UIRoot>().GetComponentInChildren<StoryResultPanel>(true);
        }

        if (!_shownPopUp && GameManager.Instance.GameEnded
            && !GameManager.Instance.CurrentCarStatus.CheckIfReachMaxLevel(UpgradeType.Power)
            && _storyResultPanel.IsAnimationFinished)
        {
            // Unsubscribes before showing the box, so the popup appears at most once per
            // subscription.
            UnityEngine.GameObject.FindWithTag("Player").GetComponent<CarScenarioManager>().OnTimeExpired -= OnTimeExpired;

            UserManager.Instance.userProfile.LowSpeedTrained = true;
            UserManager.Instance.SaveToFile(false);

            GameManager.Instance.Pause();

            EzMessageBox.Show(Localization.Get("TIME_EXPIRED") + ", " + Localization.Get("TUTORIAL_LOW_SPEED_DESC"), Localization.Get("TUTORIAL_LOW_SPEED"), EzMessageBox.ButtonsModes.YesNo)
                .OnResult = (EzMessageBox.Buttons result) =>
                {
                    if (result == EzMessageBox.Buttons.YesButton)
                    {
                        GameManager.Instance.OnMainMenuShowPanel = MainMenuPanel.Upgrade;
                        GameManager.Instance.UpgradePanelTargetUpgrade = UpgradeType.Power;
                        // Choosing Yes ends the run and loads the main menu opened on the power
                        // upgrade; either answer resumes the game.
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
        UnityEngine.GameObject.FindWithTag("Player").GetComponent<CarScenarioManager>().OnTimeExpired += OnTimeExpired;
    }
}
