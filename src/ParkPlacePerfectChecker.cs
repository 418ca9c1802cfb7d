/*
 * TurnOn keeps the given ParkPlace, activates this object and schedules UpdateColor every 0.1 s
 * starting at once; TurnOff deactivates the object and cancels that schedule.
 */
using UnityEngine;

public class ParkPlacePerfectChecker : MonoBehaviour
{
    public Color PerfectColor;
    public Color ImperfectColor;

    private UISprite _sprite;
    private ParkPlace _parkPlace;

    private void Awake()
    {
        _sprite = GetComponent<UISprite>();
    }

    public void TurnOn(ParkPlace parkPlace)
    {
        _parkPlace = parkPlace;
        gameObject.SetActive(true);
        InvokeRepeating("UpdateColor", 0, 0.1f);
    }

    public void TurnOff()
    {
        gameObject.SetActive(false);
        CancelInvoke("UpdateColor");
    }

    private void UpdateColor()
    {

    }
}
