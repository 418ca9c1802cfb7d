/*
 * Deactivates its GameObject after Delay, which Invoker schedules once when Awake runs.
 */
using UnityEngine;

public class DeactivateAfter : MonoBehaviour
{
    public float Delay;

    private void Awake()
    {
        Invoker.InvokeDelayed(() => { gameObject.SetActive(false); }, Delay);
    }
}
