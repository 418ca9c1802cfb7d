/*
 * Explains the fuel gauge once fuel drops to 30 or below. The first such call advances the
 * tutorial track, then the game pauses, the prompt opens and the fuel meter is highlighted.
 */
using UnityEngine;

public class FuelMeterStep: TutorialStep
{
    bool _done = false;
    bool _shownPopUp = false;

    public UIWidget SelectWidget;
    public UIWidget Marker;
    public UIWidget Pointer;

    bool _tutorialStarted = false;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        // Fuel above 30 keeps the step waiting, in addition to the 3-second cooldown and the
        // tutorial pause.
        if (Time.unscaledTime - lastFiredTime < 3 ||
                GameManager.Instance.TutorialPaused ||
                carMove.GetComponent<CarFuelManager>().CurrentFuel > 30f)
            return false;

        // The flag makes NextStep run only once, even though DoStep keeps being called.
        if (!_tutorialStarted)
        {
            _tutorialStarted = true;
            (SerialTrackGenerator.Instance as TutorialTrackGenerator).NextStep();
        }

        if (!_shownPopUp)
        {
            GameManager.Instance.Pause();
            string message = Localization.Get("TUTORIAL_CHECK_FUEL");
            // The step finishes only through this callback passed to Show, which marks it done,
            // closes the popup and hides the highlight.
            tutPopUp.Show(message, false, true, () =>
            {
                _done = true;

                tutPopUp.Close();

                if (Marker != null)
                    Marker.gameObject.SetActive(false);

                if (Pointer != null)
                    Pointer.gameObject.SetActive(false);
            });

            tutPopUp.ResumeGameOnClose = true;

            if (SelectWidget != null && Marker != null)
                MatchHighlighter(Marker, SelectWidget);

            if (Pointer != null)
                Pointer.gameObject.SetActive(true);

            _shownPopUp = true;
        }

        return _done;
    }


    public override void Init(CarMove carmove)
    {
        SelectWidget = HUDPanel.Instance.HudDisplay.FuelMeterSprite;
        Pointer = HUDPanel.Instance.HudDisplay.FuelHandPointer;
        Marker = HUDPanel.Instance.HudInput.SelectSprite;
    }
}
