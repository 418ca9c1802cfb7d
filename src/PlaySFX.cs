/*
 * Plays a randomly picked clip from AudioClips through an AudioSource that it adds and configures
 * in Awake. Trigger chooses which event message calls Play. Each private event method plays only
 * when its event matches Trigger, while Custom depends on outside calls to Play or PlayOnShot. A
 * looping clip starts at once. Any other clip goes through PlayRoutine, which applies Delay,
 * repeats and music ducking.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PlaySFX : MonoBehaviour
{
    public AudioClip[] AudioClips;
    public AudioMixerGroup AudioGroup;

    public bool Loop;    

    [Range(0f, 1f)]
    public float SpatialBlend;
    public AudioRolloffMode RolloffMode;

    [Range(0f, 1f)]
    public float SfxVolume = 0.7f;

    [Range(-3f, 3f)]
    public float SfxPitch = 1f;

    public float MinDistance = 20f;
    public float MaxDistance = 45f;

    public float Delay;

    public bool LowMusicOnPlaying;

    private AudioSource _audioSource;

    public enum TriggerEnum
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        Custom,
        OnEnable,
        OnDisable,
        OnPanelGetFocus,
        OnPanelLostFocus,
    }
    public TriggerEnum Trigger = TriggerEnum.Custom;

    private bool _isOver;

    public bool IsPlaying
    {
        get
        {
            return _audioSource != null && _audioSource.isPlaying;
        }
    }

    private void Awake()
    {
        // Add automatically audioSource
        _audioSource = gameObject.AddComponent<AudioSource>();

        if (AudioGroup != null)
        {
            _audioSource.outputAudioMixerGroup = AudioGroup;
        }

        // These inspector values are copied only once, so later changes to the fields do not reach
        // the AudioSource.
        _audioSource.volume = SfxVolume;
        _audioSource.pitch = SfxPitch;
        _audioSource.minDistance = MinDistance;
        _audioSource.maxDistance = MaxDistance;
        _audioSource.rolloffMode = RolloffMode;
        _audioSource.spatialBlend = SpatialBlend;
        _audioSource.playOnAwake = false;

        // This only logs an error and does not stop; the source still plays without a mixer group.
        if (_audioSource.outputAudioMixerGroup == null)
        {
            Debug.LogError("Please choose an audio mixer group for this AudioSource/PlaySFX Component");
        }
    }

    public void Play(int times = 1)
    {
        if (AudioClips.Length == 0 || _audioSource == null)
        {
            return;
        }

        // A sound level of zero or below silences every call before any clip is chosen.
        if (GameSettings.Data.SoundLevel <= 0f)
        {
            return;
        }

        // The int overload of Random.Range excludes its upper bound, so with three clips the index
        // is 0, 1 or 2.
        var clip = AudioClips[Random.Range(0, AudioClips.Length)];

        _audioSource.clip = clip;
        _audioSource.loop = Loop;
        _audioSource.playOnAwake = false;

        // StartCoroutine fails on an inactive object, so the clip and loop flag are set but
        // nothing plays while the object is inactive; a disabled component still plays.
        if (gameObject.activeInHierarchy)
        {
            // A looping clip plays immediately and ignores Delay, times and LowMusicOnPlaying;
            // only the non-looping path uses PlayRoutine.
            if (Loop)
            {
                _audioSource.Play();
            }
            else
            {
                StartCoroutine(PlayRoutine(clip, times));
            }
        }
    }

    public void PlayOnShot()
    {
        Play();
    }

    /// <summary>
    /// Waits Delay, then plays the clip times times, one after another, so with a 2 s clip and
    /// times 3 the waits are 0, 2 and 2 s.
    /// </summary>
    private System.Collections.IEnumerator PlayRoutine(AudioClip clip, int times)
    {
        yield return new WaitForSeconds(Delay);
        
        for (int i = 0; i < times; i++)
        {
            yield return new WaitForSeconds(i == 0 ? 0f : clip.length);
			_audioSource.Play();
        }

        if (LowMusicOnPlaying)
        {
            // Music is ducked for clip.length * times, for example 2 s * 3 = 6 s. The call comes
            // after the last Play, so ducking starts when the final repeat begins.
            MasterAudioMixer.Instance.LowMusicForSeconds(clip.length * times);
        }
    }


    public void Stop()
    {
        if (_audioSource == null)
        {
            return;
        }

        _audioSource.Stop();
    }

    private void OnEnable()
    {
        if (Trigger == TriggerEnum.OnEnable)
        {
            Play();
        }
    }

    private void OnDisable()
    {
        if (Trigger == TriggerEnum.OnDisable)
        {
            Play();
        }
    }

    private void OnHover(bool isOver)
    {
        if (Trigger == TriggerEnum.OnMouseOver)
        {
            // Only with Trigger OnMouseOver does _isOver record the hover state, so a repeated
            // OnHover with the same value does not replay the sound.
            if (_isOver == isOver)
            {
                return;
            }

            _isOver = isOver;
        }

        if ((isOver && Trigger == TriggerEnum.OnMouseOver) || (!isOver && Trigger == TriggerEnum.OnMouseOut))
        {
            Play();
        }
    }

    private void OnPress(bool isPressed)
    {
        if (Trigger == TriggerEnum.OnPress)
        {
            // _isOver is reused for the press state, so a second press with no release in between
            // is ignored. OnRelease has no such guard.
            if (_isOver == isPressed)
            {
                return;
            }

            _isOver = isPressed;
        }

        if ((isPressed && Trigger == TriggerEnum.OnPress) || (!isPressed && Trigger == TriggerEnum.OnRelease))
        {
            Play();
        }
    }

    private void OnClick()
    {
        if (Trigger == TriggerEnum.OnClick)
        {
            Play();
        }
    }

    private void OnSelect(bool isSelected)
    {
        // Only selects are filtered by control scheme. A deselect (isSelected false) always
        // reaches OnHover, where it can play an OnMouseOut sound.
        if (isSelected && UICamera.currentScheme != UICamera.ControlScheme.Controller)
        {
            // ignore select event if not a controller
            return;
        }

        OnHover(isSelected);
    }

    private void OnPanelGetFocus()
    {
        if (Trigger == TriggerEnum.OnPanelGetFocus)
        {
            Play();
        }
    }

    private void OnPanelLostFocus()
    {
        if (Trigger == TriggerEnum.OnPanelLostFocus)
        {
            Play();
        }
    }
}
