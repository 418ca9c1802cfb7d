/*
 * Teaches steering right while the car is moving. It enables only the right steer input, pauses
 * and shows the prompt with a pointer, then completes on nonzero steer at least half a second
 * after the popup.
 */
using UnityEngine;

public class RightSteerStep: TutorialStep
{
    bool done = false;
    bool shownPopUp = false;

    public UIWidget Pointer;

    float _PopupShowedTime = 0;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 3 ||
            GameManager.Instance.TutorialPaused ||
            carMove.RealVelocity <= 0)
            return false;

        if (!shownPopUp)
        {
            
            // Only the right steer input is left active while the prompt is up.
            HUDPanel.Instance.HudInput.SetLeftSteerActive(false);
            HUDPanel.Instance.HudInput.SetRightSteerActive(true);    

            GameManager.Instance.Pause();
            tutPopUp.Show(Localization.Get("TUTORIAL_PUSH_RIGHT_BUTTON"), false);
            tutPopUp.ResumeGameOnClose = true;

            if (Pointer != null)
                Pointer.gameObject.SetActive(true);

            shownPopUp = true;

            _PopupShowedTime = Time.unscaledTime;
        }
     
        // Any nonzero steer counts, but the popup must have been shown for 0.5 s first.
        if (Time.unscaledTime >= _PopupShowedTime + 0.5f && carMove.Steer != 0)
        {
            
            // Unlike LeftSteerStep, completion turns both steer inputs on.
            HUDPanel.Instance.HudInput.SetLeftSteerActive(true);
            HUDPanel.Instance.HudInput.SetRightSteerActive(true);    

            done = true;

            AnalyticsIntegration.Instance.ReportTutorialStepCompleted("SteeringRight");
            tutPopUp.Close();

            if (Pointer != null)
                Pointer.gameObject.SetActive(false);
        }

        return done;
    }


    public override void Init(CarMove carmove)
    {
        Pointer = HUDPanel.Instance.HudInput.LBM_SteerMarkerRight;
    }
}
