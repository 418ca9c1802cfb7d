/*
 * Teaches unloading. It finds the nearest parking place ahead, and when the car is within range it
 * pauses once, shows the unload prompt, enables the brake, adds ForceParking to the car and points
 * a helper arrow at the place. The step completes when the car's load falls below one, at least
 * half a second after the prompt. Init advances the tutorial track and stores the car that
 * receives ForceParking.
 */
using System.Linq;
using UnityEngine;

public class EmptyFruitBoxStep: TutorialStep
{
    bool _done = false;
    bool _finished = false;
    bool _shownPopUp = false;

    float _popupShowedTime = 0;

	CarMove _carMove;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 5 ||
                GameManager.Instance.TutorialPaused)
            return false;

        GameObject unloadTarget = null;

        GameObject[] parkPlaces = GameObject.FindGameObjectsWithTag("ParkPlace");

        // Only places with z > 0 remain, so dist is nonzero after the first pick and zero marks
        // that nothing has been picked yet.
        parkPlaces = parkPlaces.Where(x => x.transform.position.z > 0).ToArray();
        if (parkPlaces.Length > 0)
        {
            GameObject nearest = null;
            float dist = 0;

            foreach (GameObject go in parkPlaces)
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

            unloadTarget = nearest;
        }

        bool needToIndicateUnloading = false;

        if (unloadTarget != null)
        {
            float distance = unloadTarget.transform.position.z - 
                carMove.transform.position.z;

            IntRange indicationRange = new IntRange(0, 150);

            // Example: a place at z 220 and the car at z 100 give 120, which IntRange(0, 150) then
            // checks; a car already past the place gives a negative distance.
            needToIndicateUnloading = indicationRange.IsInRange((int)distance);
        }

        if (needToIndicateUnloading)
        {
            if (!_shownPopUp)
            {
                GameManager.Instance.Pause();
                tutPopUp.Show(Localization.Get("TUTORIAL_DISCHARE"), false, true);
                HUDPanel.Instance.HudInput.SetBrakeActive(true);                
				_carMove.gameObject.AddComponent<ForceParking>();

                _shownPopUp = true;

                _popupShowedTime = Time.unscaledTime;
            }

            // Once finished, the arrow is no longer re-shown, even while the place is still in
            // range.
            if(!_finished)
			InGameTutorialController.Instance.ShowHelperArrow (unloadTarget.transform.position);
        }

        else
        {
            InGameTutorialController.Instance.HideHelperArrow();
        }

        if (_shownPopUp && Time.unscaledTime >= _popupShowedTime + 0.5f &&
			carMove.GetComponentInChildren<CarLoadManager>().AmountLoaded < 1)
        {
            _finished = true;

            _done = true;

            AnalyticsIntegration.Instance.ReportTutorialStepCompleted("EmptyFruit");

            tutPopUp.Close();

            InGameTutorialController.Instance.HideHelperArrow();
        } 

        return this._done;
    }


    public override void Init(CarMove carmove)
    {
		(SerialTrackGenerator.Instance as TutorialTrackGenerator).NextStep();
		_carMove = carmove;
    }
}
