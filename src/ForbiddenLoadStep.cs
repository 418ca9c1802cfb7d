/*
 * After a wait of at least 3 seconds since the last fired step, each DoStep call points the helper
 * arrow at the visible fruit box with the lowest z in Normal position mode. When the car's
 * CarLoadManager reports CapacityOverFlow, the step pauses the game, shows the capacity popup and
 * highlights the HUD box counter with Marker and Pointer. Init fills SelectWidget, Marker and
 * Pointer from the HUD, and the null checks let the step run without them. DoStep returns true
 * only after the popup's close callback has run.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waits for the player to overload the car. It then explains capacity and highlights the box
/// counter.
/// </summary>
public class ForbiddenLoadStep: TutorialStep
{
    bool _done = false;
    bool _finished = false;
    bool _shownPopUp = false;
    bool _increasedFruitBoxes = false;

    IntRange _lastFruitBoxDispersion;

    public UIWidget SelectWidget;
    public UIWidget Marker;
    public UIWidget Pointer;


    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        // While waiting, the step only sets a flag that nothing reads here.
        if (Time.unscaledTime - lastFiredTime < 3 ||
                GameManager.Instance.TutorialPaused)
        {
            if (!_increasedFruitBoxes)
            {
                _increasedFruitBoxes = true;
            }
            return false;
        }
        GameObject target = null;

        List<GameObject> fruitBoxes = Utilities.FindVisibleGameObjectsWithTag("Goods");
        // Objects without a FruitBox component, or not in Normal position mode, are dropped, so
        // they never get the arrow.
        fruitBoxes = fruitBoxes.Where(x => x.GetComponent<FruitBox>() != null &&
            x.GetComponent<FruitBox>().CurrentPositionMode == FruitBox.PositionMode.Normal).ToList();
        if (fruitBoxes.Count > 0)
        {
            GameObject nearest = null;
            float dist = 0;

            // Keeps the box with the smallest z, e.g. boxes at z 40, 12 and 25 give the one at 12:
            // 40 is taken first, 12 replaces it, and 25 is not lower.
            foreach (GameObject go in fruitBoxes)
            {
                if (dist == 0)
                {
                    nearest = go;
                    dist = go.transform.position.z;
                }
                else
                {
                    if (go.transform.position.z < dist)
                    {
                        nearest = go;
                        dist = go.transform.position.z;
                    }
                }
            }

            target = nearest;
        }

        bool replaceHelpArrow = false;

        // Visibility is checked on the box's own MeshRenderer, else on one found among its
        // children; with no renderer the arrow is hidden.
        if (!_finished && target != null)
        {
            MeshRenderer mr = target.GetComponent<MeshRenderer>();

            if (mr == null)
                mr = target.GetComponentInChildren<MeshRenderer>();

            replaceHelpArrow = (mr != null && mr.isVisible);
        }

		if (replaceHelpArrow) {
			InGameTutorialController.Instance.ShowHelperArrow (target.transform.position);
		} else {
			InGameTutorialController.Instance.HideHelperArrow ();
		}

        // The overflow popup opens once. `_finished` stops the box arrow from reappearing
        // afterwards.
        if (!_shownPopUp && 
			carMove.GetComponentInChildren<CarLoadManager>().CapacityOverFlow)
        {
            _finished = true;

            InGameTutorialController.Instance.HideHelperArrow();

            _increasedFruitBoxes = false;
            // The game is paused here, and ResumeGameOnClose, set after Show, makes closing the
            // popup resume it.
            GameManager.Instance.Pause();

            HUDPanel.Instance.HudDisplay.HideHelperArrow();

            string content = Localization.Get("TUTORIAL_MORE_THAN_CAPACITY");
            // The step completes only when the popup's close callback runs, not on any car state.
            tutPopUp.Show(content, false, true, () =>
            {
                _done = true;

                tutPopUp.Close();

                if (Marker != null)
                    Marker.gameObject.SetActive(false);

                if (Pointer != null)
                    Pointer.gameObject.SetActive(false);
            });

            tutPopUp.ResumeGameOnClose = true;

            // MatchHighlighter is called only when both the slider sprite and the marker exist.
            if (SelectWidget != null && Marker != null)
                MatchHighlighter(Marker, SelectWidget);

            if (Pointer != null)
                Pointer.gameObject.SetActive(true);

            _shownPopUp = true;
        }

        return this._done;
    }
    
    public override void Init(CarMove carmove)
    {
        // Highlights the box-count slider, which must carry a UISprite.
        SelectWidget = HUDPanel.Instance.HudDisplay.BoxCountSlider.GetComponent<UISprite>();
        // The close callback deactivates this pointer and the marker again.
        Pointer = HUDPanel.Instance.HudDisplay.BoxCountPointer;
        Marker = HUDPanel.Instance.HudInput.SelectSprite;
    }
}
