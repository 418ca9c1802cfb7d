/*
 * Teaches steering left once the car is moving. It enables only the left steer input, pauses and
 * shows the prompt with a pointer, then completes on any nonzero steer at least half a second
 * after the popup, disabling the left input again.
 */
using UnityEngine;

public class LeftSteerStep: TutorialStep
{
    bool done = false;
    bool shownPopUp = false;

    public UIWidget Pointer;

    float _PopupShowedTime = 0;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        // A RealVelocity of zero or less keeps the step waiting, in addition to the 3-second
        // cooldown.
        if (Time.unscaledTime - lastFiredTime < 3 ||
            GameManager.Instance.TutorialPaused ||
            carMove.RealVelocity <= 0)
            return false;

        if (!shownPopUp)
        {

            HUDPanel.Instance.HudInput.SetLeftSteerActive(true);
            HUDPanel.Instance.HudInput.SetRightSteerActive(false);

            GameManager.Instance.Pause();
            tutPopUp.Show(Localization.Get("TUTORIAL_PUSH_LEFT_BUTTON"), false);
            tutPopUp.ResumeGameOnClose = true;

            if (Pointer != null)
                Pointer.gameObject.SetActive(true);

            shownPopUp = true;

            _PopupShowedTime = Time.unscaledTime;
        }


        // Steer != 0 accepts a steer in either direction, though only the left input is enabled
        // here.
        if (Time.unscaledTime >= _PopupShowedTime + 0.5f && carMove.Steer != 0)
        {

            HUDPanel.Instance.HudInput.SetLeftSteerActive(false);

            done = true;

            AnalyticsIntegration.Instance.ReportTutorialStepCompleted("SteeringLeft");

            tutPopUp.Close();

            if (Pointer != null)
                Pointer.gameObject.SetActive(false);
        }

        return done;
    }


    public override void Init(CarMove carmove)
    {
        Pointer = HUDPanel.Instance.HudInput.LBM_SteerMarkerLeft;
    }
}
