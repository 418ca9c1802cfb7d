/*
 * Loops the train sound from Start. It fades the sound in or out over FADE_TIME by driving
 * LerpValue on a volume controller that it adds for that source.
 */
using System.Collections;
using UnityEngine;

public class TrainSound : MonoBehaviour
{
    public AudioSource source;

    private AudioVolumeControllerManualSource volumeController;

    private const float FADE_TIME = 1f;

    private void Start()
    {
        source.loop = true;
        source.Play();

        volumeController = gameObject.AddComponent<AudioVolumeControllerManualSource>();
        volumeController.Init(source);
    }

    public void StopPlayingTrainSound()
    {
        // Stopping coroutines first means only one fade runs at a time. A new fade always starts
        // from its full start value, so stopping halfway through a fade-in jumps to 1 and then
        // falls to 0.
        StopAllCoroutines();
        StartCoroutine(FadeVolume(1f, 0f));
    }

    public void StartPlayingTrainSound()
    {
        StopAllCoroutines();
        StartCoroutine(FadeVolume(0f, 1f));
    }

    /// <summary>
    /// The loop exits as soon as time reaches FADE_TIME, and the target value is then written
    /// exactly.
    /// </summary>
    private IEnumerator FadeVolume(float fromVolume, float targetVolume)
    {
        var time = 0f;

        while (time < FADE_TIME)
        {
            volumeController.LerpValue = Mathf.Lerp(fromVolume, targetVolume, time / FADE_TIME);

            // Time.deltaTime is scaled time, so while timeScale is 0 the fade makes no progress.
            time += Time.deltaTime;
            yield return null;
        }
        volumeController.LerpValue = targetVolume;
    }
}
