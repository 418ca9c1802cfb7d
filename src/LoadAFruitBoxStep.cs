/*
 * Teaches loading fruit. The prompt is shown and the game paused on the first call past the
 * cooldown. After that, each call aims the helper arrow at the lowest-z visible fruit box in
 * normal position mode. The step completes when the car holds more than four loads, at least half
 * a second after the prompt, and the arrow is then hidden.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class LoadAFruitBoxStep: TutorialStep
{
    bool _done = false;
    bool _finished = false;
    bool _shownPopUp = false;

    float _popupShowedTime = 0;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 3 ||
            GameManager.Instance.TutorialPaused)
            return false;

        if (!_shownPopUp)
        {
            GameManager.Instance.Pause();
            tutPopUp.Show(Localization.Get("TUTORIAL_TAKE_FRUIT_BOXES"), false, true);
            _shownPopUp = true;

            _popupShowedTime = Time.unscaledTime;
        }

        GameObject target = null;

        List<GameObject> fruitBoxes = Utilities.FindVisibleGameObjectsWithTag("Goods");
        // Boxes without a FruitBox component, or not in Normal position mode, are dropped before
        // the search.
        fruitBoxes = fruitBoxes.Where(x => x.GetComponent<FruitBox>() != null && 
            x.GetComponent<FruitBox>().CurrentPositionMode == FruitBox.PositionMode.Normal).ToList();
        if (fruitBoxes.Count > 0)
        {
            GameObject nearest = null;
            float dist = 0;

            foreach (GameObject go in fruitBoxes)
            {
                // The first box is the candidate until a box with a lower z replaces it.
                if (nearest == null)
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

        // _finished stops the arrow from returning after completion.
        if (!_finished && target != null)
        {
            MeshRenderer mr = target.GetComponent<MeshRenderer>();

            if (mr == null)
                mr = target.GetComponentInChildren<MeshRenderer>();

            // The arrow is shown only while the chosen box's mesh renderer, on the box itself or a
            // child, is visible to some camera; otherwise it is hidden.
            replaceHelpArrow = (mr != null && mr.isVisible);
        }

		if (replaceHelpArrow) {
			InGameTutorialController.Instance.ShowHelperArrow (target.transform.position);
		} else {
			InGameTutorialController.Instance.HideHelperArrow ();
		}

        if (_shownPopUp && Time.unscaledTime >= _popupShowedTime + 0.5f &&
			carMove.GetComponentInChildren<CarLoadManager>().AmountLoaded > 4)
        {
            _finished = true;

            _done = true;

            AnalyticsIntegration.Instance.ReportTutorialStepCompleted("LoadFruit");

            tutPopUp.Close();

            InGameTutorialController.Instance.HideHelperArrow();
        }   

        return _done;
    }


    public override void Init(CarMove carmove)
    {

    }
}
