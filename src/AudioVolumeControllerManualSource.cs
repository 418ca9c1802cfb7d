using UnityEngine;

/// <summary>
/// Sets the volume of the source it is given: the source's own volume times LerpValue (a fade
/// from 0 to 1) times the settings' level of its type, again whenever the settings change.
/// </summary>
public class AudioVolumeControllerManualSource : MonoBehaviour
{
    public AudioSourceType type;

    private AudioSource _source;
    private float _volume;
    private float _lerpValue = 1f;

    public float LerpValue
    {
        get { return _lerpValue; }
        set
        {
            _lerpValue = value;
            UpdateVolume();
        }
    }

    public void Init(AudioSource source)
    {
        _source = source;
        _volume = source.volume;
        GameSettings.Controller.OnDataChanged += OnSettingsChanged;
        UpdateVolume();
    }

    void OnSettingsChanged(SettingsEntity settings)
    {
        UpdateVolume();
    }

    void OnDestroy()
    {
        GameSettings.Controller.OnDataChanged -= OnSettingsChanged;
    }

    void UpdateVolume()
    {
        float level = type == AudioSourceType.Music ? GameSettings.Data.MusicLevel : GameSettings.Data.SoundLevel;
        _source.volume = _volume * _lerpValue * level;
    }
}
