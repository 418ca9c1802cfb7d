using System;
using UnityEngine;

/// <summary>
/// A set of clips of one kind, played one at a time at random through the source that
/// InitializeEzSound gives it, at its volume times the sound level of the settings.
/// </summary>
[Serializable]
public class EzSound
{
    public AudioClip[] Clips;
    [Range(0, 1)] public float Volume = 1f;

    [NonSerialized] public AudioSource Source;

    public void PlayARandomClip()
    {
        Source.PlayOneShot(Clips[UnityEngine.Random.Range(0, Clips.Length)], Volume * GameSettings.Data.SoundLevel);
    }
}
