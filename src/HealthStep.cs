/*
 * Explains lives after the first hit. Init records the starting health, and when DoStep sees
 * CurrentHealth below it, it schedules, with a delay of 1f, a pause, the lives popup and a
 * highlight of the wanted-star sprite. The step is done only when the popup callback runs.
 */
using UnityEngine;

public class HealthStep : TutorialStep
{
    bool done = false;
    bool shownPopUp = false;

    public UIWidget SelectWidget;
    public UIWidget Marker;
    public UIWidget Pointer;

    int firstHealth;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 3 ||
                GameManager.Instance.TutorialPaused)
            return false;

        // Example: a starting health of 3 and a current health of 2 triggers the popup; equal
        // health keeps the step waiting.
        if (!shownPopUp && GameManager.Instance.CurrentHealth < firstHealth)
        {
            Invoker.InvokeDelayed(new Invokable(() =>
                {

                GameManager.Instance.Pause();

                if (Pointer != null)
                    Pointer.gameObject.SetActive(true);

                string message = Localization.Get("TUTORIAL_LIVES_DESC");
                tutPopUp.Show(message, true, true, () =>
                    {
                        // done is written from the popup callback, so DoStep returns true on the
                        // call after it runs.
                        done = true;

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

                }),
                1f
            );

            // Set right away rather than inside the delayed action, so calls made before the delay
            // expires schedule no second popup.
            shownPopUp = true;
        }

        return this.done;
    }


    public override void Init(CarMove carmove)
    {
        SelectWidget = HUDPanel.Instance.HudDisplay.WantedStarRoot.GetComponent<UISprite>();
        Pointer = HUDPanel.Instance.HudDisplay.LivePointer;
        Marker = HUDPanel.Instance.HudInput.SelectSprite;

        firstHealth = GameManager.Instance.CurrentHealth;
    }
}
