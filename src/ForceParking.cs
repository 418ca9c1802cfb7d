/*
 * Forces a scripted parking run on the player car. At start only right steering is enabled, with
 * brake and left steering off. A repeating check pauses the game with a hint when the player fails
 * to steer right, or fails to brake near the chosen park place. Each hint coroutine sets
 * Time.timeScale to 0 and waits frame by frame for the needed input. They share _showingMessage,
 * so the repeating check does nothing while a hint is open. The component removes itself once the
 * car is on a park place and has stopped.
 */
using System.Collections;
using UnityEngine;

public class ForceParking : MonoBehaviour
{

    private CarMove _carMove;
    private CarLoadManager _carLoadManager;
    private ParkPlace _parkPlace;
    private bool _showingMessage;



    void Awake()
    {
        _carMove = GetComponent<CarMove>();
        _carLoadManager = GetComponent<CarLoadManager>();
        // Chosen once at wake-up, from the car's starting position.
        _parkPlace = GetNearestParkPlace();
        HUDPanel.Instance.HudInput.SetBrakeActive(false);
        HUDPanel.Instance.HudInput.SetLeftSteerActive(false);
        HUDPanel.Instance.HudInput.SetRightSteerActive(true);

        var car = GetComponent<PlayerCar>();
        // Rebuilds the car's abilities with the third value set to 100 and every other value
        // passed back unchanged.
        car.SetAbilities(car.Power, car.Handling, 100, car.Capacity, car.ForbiddenCapacity);

        // UpdateForce first runs 2 s after wake-up and then every 0.05 s until this component is
        // destroyed.
        InvokeRepeating("UpdateForce", 2f, 0.05f);
    }

    /// <summary>
    /// Picks the nearest park place whose z lies ahead of the car; places behind are skipped. The
    /// result is null when every place is behind.
    /// </summary>
    private ParkPlace GetNearestParkPlace()
    {
        var places = FindObjectsOfType<ParkPlace>();

        ParkPlace result = null;
        // The starting 0 never decides the first pick, because result == null lets the first place
        // ahead through. Example: z offsets -5, 12, 8 give skip, pick 12, then replace it with 8.
        float minDistance = 0;
        foreach (var place in places)
        {
            float distance = place.transform.position.z - transform.position.z;
            if (distance >= 0 && (result == null || distance < minDistance))
            {
                minDistance = distance;
                result = place;
            }
        }

        return result;
    }

    private void UpdateForce()
    {
        if (_showingMessage)
        {
            return;
        }

        // Still left of x = 5, moving forward and not steering right: open the steer-right hint.
        if (transform.position.x < 5 && _carMove.Steer <= 0 && _carMove.RealVelocity > 0)
        {
            StartCoroutine(ShowRightSteerMessage());
        }

        // Past x = 5 the right steering is locked, and only braking toward the park place is
        // checked.
        if (transform.position.x > 5)
        {
            HUDPanel.Instance.HudInput.SetRightSteerActive(false);

            float distance = _parkPlace.transform.position.z - transform.position.z;
            // Any z gap under 10, including a negative one once the car has passed the place,
            // triggers the brake hint while not braking.
            if (distance < 10 && !_carMove.Braking)
            {
                StartCoroutine(ShowBrakeMessage());
            }

            // Destroying only this component also cancels its InvokeRepeating, so the checks stop.
            if (_carLoadManager.IsOnParkPlace && _carMove.RealVelocity <= 0)
            {
                Destroy(this);
            }
        }
    }

    IEnumerator ShowRightSteerMessage()
    {
        _showingMessage = true;
        HUDPanel.Instance.HudInput.SetRightSteerActive(true);
        HUDPanel.Instance.HudInput.PauseButtonSetState(false);
        // Time is frozen, but yield return null still resumes every rendered frame, so the wait
        // loop below keeps polling input.
        Time.timeScale = 0;
        HUDPanel.Instance.HudInput.LBM_SteerMarkerRight.gameObject.SetActive(true);
        var dialog = EzTutorialMessageBox.Show(Localization.Get("TUTORIAL_GO_TO_RIGHT"), true, MessageBoxPlace.TopRight, false);
        while (_carMove.Steer <= 0)
        {
            yield return null;
        }
        HUDPanel.Instance.HudInput.LBM_SteerMarkerRight.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);
        Time.timeScale = 1;
        HUDPanel.Instance.HudInput.PauseButtonSetState(true);
        _showingMessage = false;
    }

    IEnumerator ShowBrakeMessage()
    {
        _showingMessage = true;
        HUDPanel.Instance.HudInput.PauseButtonSetState(false);
        Time.timeScale = 0;
        HUDPanel.Instance.HudInput.CurrentBrakePointer.gameObject.SetActive(true);
        HUDPanel.Instance.HudInput.SetBrakeActive(true);
        var dialog = EzTutorialMessageBox.Show(Localization.Get("TUTORIAL_BRAKE"), true, MessageBoxPlace.TopLeft, false);
        // The wait ends either on braking or once the car has no forward velocity.
        while (!_carMove.Braking && _carMove.RealVelocity > 0)
        {
            yield return null;
        }
        HUDPanel.Instance.HudInput.CurrentBrakePointer.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);
        Time.timeScale = 1;
        HUDPanel.Instance.HudInput.PauseButtonSetState(true);
        _showingMessage = false;
    }
}
