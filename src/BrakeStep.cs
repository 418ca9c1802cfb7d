/*
 * Runs the braking lesson one call at a time. After a cooldown it pauses the game, shows the brake
 * prompt and highlights the brake control, then finishes once the car reports braking. Init
 * fetches the HUD widgets from HUDPanel.
 */
using UnityEngine;

public class BrakeStep : TutorialStep
{
    bool done = false;
    bool shownPopUp = false;

    public UIWidget SelectWidget;
    public UIWidget Marker;
    public UIWidget Pointer;

    float _PopupShowedTime = 0;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        // Unscaled time keeps counting while the game is paused, so the 3-second gap still
        // elapses.
        if (Time.unscaledTime - lastFiredTime < 3 ||
                GameManager.Instance.TutorialPaused)
            return false;

        if (!shownPopUp)
        {
            GameManager.Instance.Pause();
            // With no brake sprite, the prompt asks the player to touch the screen instead of
            // pressing a button.
            tutPopUp.Show(
                (SelectWidget != null) ? 
                    Localization.Get("TUTORIAL_PUSH_BRAKE_BUTTON") :
                    Localization.Get("TUTORIAL_TOUCH_SCREEN_TO_BRAKE"), false);
            tutPopUp.ResumeGameOnClose = true;
            
            if (SelectWidget != null && Marker != null)
                MatchHighlighter(Marker, SelectWidget);

            if (Pointer != null)
                Pointer.gameObject.SetActive(true);
            
            shownPopUp = true;

            _PopupShowedTime = Time.unscaledTime;
        }

        // Braking counts only from half a second after the popup opened: if it was shown at 10.0,
        // a brake at 10.3 is ignored and one at 10.5 completes the step.
        if (Time.unscaledTime >= _PopupShowedTime + 0.5f && carMove.Braking)
        {
            done = true;

            AnalyticsIntegration.Instance.ReportTutorialStepCompleted("Braking");

            tutPopUp.Close();


            if (Marker != null)
                Marker.gameObject.SetActive(false);

            if (Pointer != null)
                Pointer.gameObject.SetActive(false);
        }

        return done;
    }

    public override void Init(CarMove carmove)
    {
        SelectWidget = HUDPanel.Instance.HudInput.CurrentBrakeSprite;
        Pointer = HUDPanel.Instance.HudInput.CurrentBrakePointer;

        Marker = HUDPanel.Instance.HudInput.SelectSprite;
    }
}
