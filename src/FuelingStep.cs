/*
 * Teaches picking up fuel. Each call past the cooldown looks for the visible gas object with the
 * lowest z. When its renderer is visible, the step pauses once, shows the prompt, subscribes to
 * the car's fueling event and points the helper arrow at it. Completion needs that event plus half
 * a second after the prompt, after which the handler is removed and the arrow hidden.
 */
using System;
using UnityEngine;



public class FuelingStep: TutorialStep
{
    bool _done = false;
    bool _finished = false;

    bool _shownPopUp = false;
    bool _fuelPickuped = false;

    float _popupShowedTime = 0;

    Action _cachedAction = null;

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 3 ||
                GameManager.Instance.TutorialPaused)
            return false;
		
		GameObject nearest = null;

		var allFuels = Utilities.FindVisibleGameObjectsWithTag("Gas");
		if (allFuels.Count > 0)
		{			
			float dist = 0;

			foreach (GameObject go in allFuels)
			{
				// The first object seeds dist; later ones replace it only when they have a lower
				// z.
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
		}


		Renderer r = null;

		if(nearest != null)
			r = nearest.GetComponent<Renderer>();

		// Falls back to a child renderer when the gas object carries none itself.
		if(nearest != null && r == null)
			r = nearest.GetComponentInChildren<Renderer>();
		
		if(nearest != null && r.isVisible)
		{
			if(!_shownPopUp)
			{
				GameManager.Instance.Pause();
				tutPopUp.Show(Localization.Get("TUTORIAL_TAKE_FUEL"), false, true);
				
				// The lambda is stored so the same delegate instance can be removed from OnFueling
				// later; a fresh lambda would not match.
				_cachedAction = () =>
				{
					_fuelPickuped = true;
				};
				carMove.GetComponent<CarFuelManager>().OnFueling += _cachedAction;
				
				_shownPopUp = true;
				
				_popupShowedTime = Time.unscaledTime;
			}
			
			if(!_finished)
				InGameTutorialController.Instance.ShowHelperArrow (nearest.transform.position);
		}
		else
		{
			InGameTutorialController.Instance.HideHelperArrow();
		}
        

        if (_shownPopUp && Time.unscaledTime >= _popupShowedTime + 0.5f && _fuelPickuped)
        {
            _finished = true;

            carMove.GetComponent<CarFuelManager>().OnFueling -= _cachedAction;

            _fuelPickuped = false;

            _done = true;

            AnalyticsIntegration.Instance.ReportTutorialStepCompleted("Fueling");

            tutPopUp.Close();

            InGameTutorialController.Instance.HideHelperArrow();
        } 

        return _done;
    }


    public override void Init(CarMove carmove)
    {

    }
}
