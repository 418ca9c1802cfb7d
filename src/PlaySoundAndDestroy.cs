/*
 * Plays one random clip from the given array on an AudioSource it adds. The volume comes from
 * UIPlaySoundWithVolume.VolumeDict, keyed by clip name, when present. It is then scaled by the
 * sound level. The object survives scene loads and destroys itself once that source stops playing.
 */
using UnityEngine;
using UIExtensions;

public class PlaySoundAndDestroy : MonoBehaviour
{
    public void PlaySound(AudioClip[] clips)
	{
        if (clips.Length < 1)
        {
            return;
        }

        var clip = clips[Random.Range(0, clips.Length)];

        var source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;

        if (UIPlaySoundWithVolume.VolumeDict.ContainsKey(clip.name))
        {
            source.volume = UIPlaySoundWithVolume.VolumeDict[clip.name];
        }

        source.volume *= GameSettings.Data.SoundLevel;

        source.Play();
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void Update()
	{
		if (GetComponent<AudioSource>() != null && !GetComponent<AudioSource>().isPlaying)
		{
            Destroy(gameObject);
		}
	}
}
