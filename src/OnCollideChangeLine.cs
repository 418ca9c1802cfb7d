/*
 * Keeps a list of traffic cars inside this trigger and asks each one to try a lane change every
 * frame. A car joins on enter when tagged Traffic and carrying a TrafficChangeLineAI, and leaves
 * on exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OnCollideChangeLine : MonoBehaviour
{
    private List<TrafficChangeLineAI> OnTriggerCars = new List<TrafficChangeLineAI>();

    private void Update()
    {
        if (OnTriggerCars.Count < 1)
            return;

        foreach (var car in OnTriggerCars)
        {
            // Repeats every frame for as long as the car stays inside the trigger.
            car.ChangeLineIfPossible();
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Traffic")
        {
            var car = col.GetComponent<TrafficChangeLineAI>();
            if (car != null)
            {
                // The list allows duplicates; each exit removes only one entry.
                OnTriggerCars.Add(car);
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "Traffic")
        {
            var car = col.GetComponent<TrafficChangeLineAI>();
            if (car != null)
            {
                OnTriggerCars.Remove(car);
            }
        }
    }
}
