/*
 * Explains the wanted level when the first wanted star is given. Init clears the flag and
 * subscribes OnWantedStarGive to the HUD event. The next DoStep past the cooldown pauses the game,
 * shows the popup and highlights the wanted-star sprite, and the step is done only once the popup
 * callback runs.
 */
using UnityEngine;

public class WantedLevelStep : TutorialStep
{
    bool done = false;
    bool shownPopUp = false;

    public UIWidget SelectWidget;
    public UIWidget Marker;
    public UIWidget Pointer;

    bool WantedStarGived;

    public void OnWantedStarGive()
    {
        // The handler unsubscribes itself, so only the first star sets the flag and later stars do
        // not call back.
        HUDPanel.Instance.HudDisplay.OnGiveWantedStar -= OnWantedStarGive;
        WantedStarGived = true;
    }

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 3 ||
                GameManager.Instance.TutorialPaused)
            return false;

        if (!shownPopUp && WantedStarGived)
        {
            GameManager.Instance.Pause();
            string message = Localization.Get("TUTORIAL_WANTED_DESC");
            tutPopUp.Show(message, true, true, () =>
            {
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

            shownPopUp = true;
        }

        return this.done;
    }


    public override void Init(CarMove carmove)
    {
        SelectWidget = HUDPanel.Instance.HudDisplay.WantedStarRoot.GetComponent<UISprite>();
        Marker = HUDPanel.Instance.HudInput.SelectSprite;

        // Reset before subscribing, so a star given before Init does not count.
        WantedStarGived = false;

        HUDPanel.Instance.HudDisplay.OnGiveWantedStar += OnWantedStarGive;
    }
}
