using System.Collections;
using UnityEngine;

/// <summary>
/// Controls the music: it plays for as long as the scene is open, at the volume its volume
/// controller gives, and LowMusicForSeconds turns it down while a sound effect plays over it.
/// </summary>
public class MasterAudioMixer : MonoBehaviour
{
    public static MasterAudioMixer Instance;

    public AudioSource MusicSource;
    public float LowMusicFactor = 0.3f;

    float _lowUntil;
    float _musicVolume;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GetComponent<AudioVolumeControllerManualSource>().Init(MusicSource);
        MusicSource.Play();
    }

    public void LowMusicForSeconds(float seconds)
    {
        if (_lowUntil <= Time.unscaledTime)
        {
            _musicVolume = MusicSource.volume;
            MusicSource.volume = _musicVolume * LowMusicFactor;
            _lowUntil = Time.unscaledTime + seconds;
            StartCoroutine(RestoreMusic());
        }
        else
        {
            _lowUntil = Mathf.Max(_lowUntil, Time.unscaledTime + seconds);
        }
    }

    IEnumerator RestoreMusic()
    {
        while (Time.unscaledTime < _lowUntil)
            yield return null;
        MusicSource.volume = _musicVolume;
    }
}
