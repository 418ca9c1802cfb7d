using System;
using UnityEngine;

/// <summary>
/// The truck's fuel tank: it burns fuel with the distance driven and fills up at a fuel pickup
/// (an object tagged "Fuel"). The game ends when the tank is empty.
/// </summary>
public class CarFuelManager : MonoBehaviour
{
    /// <summary>
    /// Fuel burned per metre; 100 is a full tank.
    /// </summary>
    public float FuelPerMeter = 0.02f;
    public float CurrentFuel = 100;
    public Action OnFueling = () => { };

    private float _lastZ;

    void Start()
    {
        _lastZ = transform.position.z;
    }

    void Update()
    {
        float driven = transform.position.z - _lastZ;
        _lastZ = transform.position.z;
        if (GameManager.Instance.GameEnded)
            return;
        if (driven <= 0 || CurrentFuel <= 0)
            return;
        CurrentFuel = Mathf.Max(CurrentFuel - driven * FuelPerMeter, 0);
        // The tank running dry ends the game once, so a continue offer it brings is not ended again.
        if (CurrentFuel <= 0)
            GameManager.Instance.EndGame(true, EndGameReason.RunOutOfFuel, true);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Fuel") || GameManager.Instance.GameEnded)
            return;
        CurrentFuel = 100;
        GameManager.Instance.TotalFuelingTimes++;
        other.GetComponent<TrackObject>().Hide();
        OnFueling();
    }
}
