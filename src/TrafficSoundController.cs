/*
 * Plays a random crash clip through CrashSound when this object hits something on the Player layer
 * or tagged Traffic. On Awake it attaches a Sound-type volume controller for each AudioSource in
 * its children.
 */
using UnityEngine;

public class TrafficSoundController : MonoBehaviour
{
    public EzSound CrashSound;

    private void Awake()
    {
        this.InitializeEzSound();

        AttachVolumeControllers();
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") ||
            other.gameObject.tag == "Traffic")
        {
            if (GameManager.Instance.GameMode == GameMode.Career)
            {
                // In Career mode a hit plays a clip only with RandomHelper.Probability(0.3f); in
                // every other mode each hit plays one.
                if (RandomHelper.Probability(0.3f))
                {
                    CrashSound.PlayARandomClip();
                }
            }
            else
            {
                CrashSound.PlayARandomClip();
            }
        }
    }

    public void PlayOvertakeSound()
    {
        CrashSound.PlayARandomClip();
    }

    private void AttachVolumeControllers()
    {
        var audioSources = GetComponentsInChildren<AudioSource>();

        for (int i = 0; i < audioSources.Length; i++)
        {
            // Every controller is added to this object, not to the child that owns the source, so
            // three child sources give three controllers here.
            var vol = gameObject.AddComponent<AudioVolumeControllerManualSource>();
            vol.type = AudioSourceType.Sound;
            vol.Init(audioSources[i]);
        }
    }
}
