/*
 * Teaches accelerating. Init fetches the gas widgets and disables both steering inputs. DoStep,
 * after a 6-second cooldown and only while the car movement component is enabled, pauses the game
 * and shows the prompt with the gas control highlighted, then completes when the car accelerates.
 */
using UnityEngine;

public class GasStep : TutorialStep
{
    bool done = false;
    bool shownPopUp = false;

    public UIWidget SelectWidget;
    public UIWidget Marker;
    public UIWidget Pointer;

    float _PopupShowedTime = 0;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        // carMove.enabled is the Unity Behaviour flag, so a disabled CarMove holds the step back.
        if (Time.unscaledTime - lastFiredTime < 6 ||
                GameManager.Instance.TutorialPaused ||
                !carMove.enabled)
            return false;

        if (!shownPopUp)
        {
            GameManager.Instance.Pause();
            tutPopUp.Show(Localization.Get("TUTORIAL_PUSH_ACCELERATE_BUTTON"), false);
            tutPopUp.ResumeGameOnClose = true;

            if (SelectWidget != null && Marker != null)
                MatchHighlighter(Marker, SelectWidget);

            if (Pointer != null)
                Pointer.gameObject.SetActive(true);

            shownPopUp = true;

            _PopupShowedTime = Time.unscaledTime;
        }


        // Acceleration counts only from half a second after the popup: if it was shown at 20.0,
        // input from 20.5 on finishes the step.
        if (Time.unscaledTime >= _PopupShowedTime + 0.5f && carMove.Accelerating)
        {
            done = true;

            AnalyticsIntegration.Instance.ReportTutorialStepCompleted("Accelerating");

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
        SelectWidget = HUDPanel.Instance.HudInput.CurrentGasSprite;
        Pointer = HUDPanel.Instance.HudInput.CurrentGasPointer;
        Marker = HUDPanel.Instance.HudInput.SelectSprite;


        // Steering stays off here; the steer steps turn each side back on.
        HUDPanel.Instance.HudInput.SetRightSteerActive(false);
        HUDPanel.Instance.HudInput.SetLeftSteerActive(false);
    }
}
