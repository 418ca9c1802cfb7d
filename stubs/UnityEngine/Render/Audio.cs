// Stand-in for UnityEngine (engine not rebuilt): AudioSource, AudioClip, AudioListener, UnityEngine.Audio.AudioMixerGroup (state only; playback is timed, no sound).
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        public int samples, channels = 1, frequency = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    // Playback runs on unscaled time: a clip plays for length / |pitch| seconds unless it loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public bool loop, playOnAwake = true, bypassReverbZones;
        public AudioRolloffMode rolloffMode;
        public AudioMixerGroup outputAudioMixerGroup;
        /// <summary>
        /// playCount is not part of Unity's AudioSource: it counts the Play, PlayDelayed and
        /// PlayOneShot calls that had a clip.
        /// </summary>
        public int playCount;
        bool playing, paused;
        float start, oneShotEnd = float.NegativeInfinity;

        static float Now => Time.unscaledTime;
        float Duration => clip == null ? 0f : clip.length / Math.Max(Math.Abs(pitch), 1e-6f);
        public bool isPlaying
        {
            get
            {
                if (paused) return false;
                if (playing && !loop && Now >= start && Now - start >= Duration) playing = false;
                return playing || Now < oneShotEnd;
            }
        }
        public void Play() => PlayDelayed(0f);
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            playing = true; paused = false; start = Now + delay; playCount++;
        }
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) return;
            playCount++;
            oneShotEnd = Math.Max(oneShotEnd, Now + c.length / Math.Max(Math.Abs(pitch), 1e-6f));
        }
        public void Stop() { playing = false; paused = false; oneShotEnd = float.NegativeInfinity; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
