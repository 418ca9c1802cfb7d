/*
 * Explains the green part of the parking lot after the first unload. Init subscribes GoalReached
 * to the car's discharge event. Once that event has fired and the car has stopped, DoStep
 * schedules the popup with a 0.3f delay.
 */
using UnityEngine;

public class ParkPlaceStep: TutorialStep
{
    bool done = false;
    bool shownPopUp = false;

    bool _goalReached = false;

	CarMove _carMove;

    private void GoalReached()
    {
        _goalReached = true;
    }

    public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
    {
        if (Time.unscaledTime - lastFiredTime < 3 ||
                GameManager.Instance.TutorialPaused)
            return false;

        // Uses the car stored in Init, not the carMove argument.
        if (!shownPopUp && _goalReached && _carMove.RealVelocity <= 0)
        {
            Invoker.InvokeDelayed(new Invokable(() =>
            {

                GameManager.Instance.Pause();

                string message = Localization.Get("TUTORIAL_PARKING_LOT_GREEN_PART");
                tutPopUp.Show(message, false, true, () =>
                {
                    // Only this popup callback marks the step done.
                    done = true;

                    tutPopUp.Close();
                });

                tutPopUp.ResumeGameOnClose = true;

            }),
                0.3f
            );

            // Set immediately so only one delayed popup is scheduled.
            shownPopUp = true;
        }

        return this.done;
    }


    public override void Init(CarMove carmove)
    {
		CarLoadManager loadManager = carmove.GetComponentInChildren<CarLoadManager>();

		loadManager.OnDischarge += GoalReached;

		_carMove = carmove;
    }
}
