using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells OnOvertake each time the car passes a moving traffic car beside it, within
/// SideDistance on x.
/// </summary>
public class CarOvertakeChecker : MonoBehaviour
{
    public event Action OnOvertake;
    public float SideDistance = 4;
    public float CheckInterval = 0.1f;

    private readonly HashSet<TrafficAI> _carsAhead = new HashSet<TrafficAI>();

    void Start()
    {
        InvokeRepeating("Check", 0, CheckInterval);
    }

    void Check()
    {
        Vector3 position = transform.position;
        foreach (TrafficAI car in FindObjectsOfType<TrafficAI>())
        {
            Vector3 carPosition = car.transform.position;
            if (carPosition.z > position.z)
            {
                _carsAhead.Add(car);
            }
            else if (_carsAhead.Remove(car) && car.enabled && Mathf.Abs(carPosition.x - position.x) < SideDistance && OnOvertake != null)
            {
                OnOvertake();
            }
        }
    }
}
