/*
 * Each flash first stops every running coroutine and turns both lights off, so only one side
 * blinks at a time. The coroutine then toggles that light every BlinkInterval until the duration
 * has passed, and leaves it off.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A traffic car's turn signals: one side blinks for a while before the car changes lane.
/// </summary>
public class TrafficFlasherLight : MonoBehaviour
{
    public GameObject LeftLight;
    public GameObject RightLight;
    public float BlinkInterval = 0.3f;

    public void FlashLeft(float duration)
    {
        StopLeftRightFlashing();
        StartCoroutine(Flash(LeftLight, duration));
    }

    public void FlashRight(float duration)
    {
        StopLeftRightFlashing();
        StartCoroutine(Flash(RightLight, duration));
    }

    public void StopLeftRightFlashing()
    {
        StopAllCoroutines();
        LeftLight.SetActive(false);
        RightLight.SetActive(false);
    }

    IEnumerator Flash(GameObject lightObject, float duration)
    {
        float end = Time.time + duration;
        // The time is checked before each toggle, so a duration of 0 or less never lights the
        // lamp. With 1 s and 0.3 s intervals, the light toggles at 0, 0.3, 0.6 and 0.9 s.
        while (Time.time < end)
        {
            lightObject.SetActive(!lightObject.activeSelf);
            yield return new WaitForSeconds(BlinkInterval);
        }
        lightObject.SetActive(false);
    }
}
