/*
 * Advances the particle system by the real time passed each frame, so it keeps playing while
 * Time.timeScale is slowed or zero.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSimulateIgnoreTimeScale : MonoBehaviour
{
    private ParticleSystem particles;
    private float StartTime;
    void Start()
    {
        particles = GetComponent<ParticleSystem>();

        enabled = true;
        StartTime = Time.unscaledTime;
    }
    void LateUpdate()
    {
        var CurrentTime = Time.unscaledTime;
        var TimePassed = CurrentTime - StartTime;
        // Child systems advance too, and restart false keeps the existing particles.
        particles.Simulate(TimePassed, true, false);
        StartTime = Time.unscaledTime;
    }
}
