/*
 * Flips the enabled flag of each listed component, so two Toggle calls restore their states.
 */
using UnityEngine;

public class ToggleAllComponents : MonoBehaviour
{
    public MonoBehaviour[] Components;

    public void Toggle()
    {
        foreach (var component in Components)
        {
            component.enabled = !component.enabled;
        }
    }
}
