/*
 * Each call stops any pending ConvertBack, and only the first of overlapping calls saves the car's
 * abilities and engine sound, so what comes back is always the car's own values and never an
 * earlier truck's. ConvertBack later hands the truck to UserTruckManager and restores the car's
 * body, abilities and sound.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Turns the player's car into a truck for a while: the truck's body drives in place of the
/// car's, with the truck's abilities and engine sound, and then the car comes back.
/// </summary>
public class CarTruckConverter : MonoBehaviour
{
    private GameObject _truck;
    private int[] _carAbilities;
    private AudioClip _carEngineSound;

    public void ConvertToTruck(GameObject truck, float duration, int power, int handling, int braking, int capacity, AudioClip engineSound)
    {
        PlayerCar playerCar = GetComponent<PlayerCar>();
        CarSoundManager sound = GetComponent<CarSoundManager>();
        // Stopping the pending ConvertBack keeps an earlier, shorter timer from turning a newer
        // truck back too soon.
        StopAllCoroutines();
        if (_truck == null)
        {
            _carAbilities = new[] { playerCar.Power, playerCar.Handling, playerCar.Braking, playerCar.Capacity };
            _carEngineSound = sound.EngineSound;
        }
        else
        {
            // A truck left from an earlier call is handed back before the new one takes its place,
            // and the saved car values stay untouched.
            UserTruckManager.Instance.DeactivateTruck(_truck);
        }
        _truck = truck;
        playerCar.Body.gameObject.SetActive(false);
        // The truck becomes a child placed exactly at the car's origin, so it moves with the car.
        truck.transform.parent = transform;
        truck.transform.localPosition = Vector3.zero;
        truck.transform.localRotation = Quaternion.identity;
        // ForbiddenCapacity is passed through unchanged in both directions.
        playerCar.SetAbilities(power, handling, braking, capacity, playerCar.ForbiddenCapacity);
        sound.EngineSound = engineSound;
        StartCoroutine(ConvertBack(duration));
    }

    IEnumerator ConvertBack(float duration)
    {
        yield return new WaitForSeconds(duration);
        PlayerCar playerCar = GetComponent<PlayerCar>();
        UserTruckManager.Instance.DeactivateTruck(_truck);
        _truck = null;
        playerCar.Body.gameObject.SetActive(true);
        // Indexes follow the array built in ConvertToTruck: power, handling, braking, capacity.
        playerCar.SetAbilities(_carAbilities[0], _carAbilities[1], _carAbilities[2], _carAbilities[3], playerCar.ForbiddenCapacity);
        GetComponent<CarSoundManager>().EngineSound = _carEngineSound;
    }
}
