/*
 * Plays UI sound effects through one shared, lazily created AudioSource when the event selected in
 * trigger occurs. The event handlers compare the event against trigger and call Play. Play picks a
 * clip, which can also reset volume from VolumeDict, then plays it at once or after a delay
 * measured in unscaled time. Looping or persistent sounds are set as the shared source's clip, so
 * a later one replaces an earlier one; other sounds go through PlayOneShot. The final volume is
 * multiplied by GameSettings.Data.SoundLevel each time a sound plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 1591

namespace UIExtensions {
    public class UIPlaySoundWithVolume : MonoBehaviour
    {
        public enum Trigger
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

        public AudioClip[] AudioClips;
        
        /// <summary>
        /// ChangeClip overwrites this value when the clip's name is a key in VolumeDict, so the
        /// inspector value only holds for clips not listed there.
        /// </summary>
        [Range(0, 1)] public float volume = 1f;
        [Range(0, 2)] public float pitch = 1f;
        
        private AudioClip _audioClip;
        
        public Trigger trigger;
        public float delay;
        public bool Loop;
        public bool persistant;

        /// <summary>
        /// Static, so every instance shares one source. The last Play sets pitch and loop for all
        /// of them, and InitSource keeps the source alive across scene loads.
        /// </summary>
        private static AudioSource UISource;
        protected bool mIsOver;
        protected bool canPlay { get { return true; } }
        
        /// <summary>
        /// Looked up by AudioClip.name with exact, case-sensitive string matching.
        /// </summary>
        public static readonly Dictionary<string, float> VolumeDict = new Dictionary<string, float>{
            {"ClickButton", 0.729f},
            {"ClickBackButton", 0.729f},
            {"Coins loop", 0.792f},
            {"Enter", 0.792f},
            {"Game Pause", 0.729f},
            {"Game UnPause", 0.729f},
            {"Select Car1", 0.729f},
            {"Select Car2", 0.729f},
            {"Selection L&R", 0.729f},
            {"Check box", 0.729f},
            {"Check box Last", 0.729f},
            {"Fuel Take", 0.729f},
            {"Fuel Take2", 0.729f},
            {"No Space Alarm", 0.729f},
            {"Pick up box2", 0.729f},
            {"Pick up box3", 0.729f},
        };
    
        private void Awake()
        {
            if (AudioClips != null && AudioClips.Length > 0) {
                ChangeClip(0);
            }
        }
    
        /// <summary>
        /// Expects index to be within AudioClips.
        /// </summary>
        private void ChangeClip(int index)
        {
            _audioClip = AudioClips[index];
            if (VolumeDict.ContainsKey(AudioClips[index].name))
            {
                volume = VolumeDict[AudioClips[index].name];
            }
        }

        private void OnEnable()
        {
            if (trigger == Trigger.OnEnable) Play();
        }

        private void OnDisable()
        {
            if (trigger == Trigger.OnDisable) Play();
        }

        private void OnHover(bool isOver)
        {
            if (trigger == Trigger.OnMouseOver)
            {
                // Repeated hover events with an unchanged state are ignored, so two OnHover(true)
                // calls in a row play the sound only once.
                if (mIsOver == isOver) return;
                mIsOver = isOver;
            }
        
            if (!canPlay) return;
        
            if (isOver && trigger == Trigger.OnMouseOver || !isOver && trigger == Trigger.OnMouseOut) Play();
        }

        private void OnPress(bool isPressed)
        {
            if (trigger == Trigger.OnPress)
            {
                // Uses the same mIsOver flag as hover, so a repeated press or release with an
                // unchanged state is ignored.
                if (mIsOver == isPressed) return;
                mIsOver = isPressed;
            }

            if (!canPlay) return;
        
            if (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease) Play();
        }

        private void OnClick() {
            if (canPlay && trigger == Trigger.OnClick) Play();
        }

        private void OnSelect(bool isSelected) {
            if (!canPlay) return;
            // Deselecting always reaches OnHover(false). Selecting reaches OnHover(true) only
            // under the controller scheme.
            if (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller) OnHover(isSelected);
        }

        private void OnPanelGetFocus() {
            if (canPlay && trigger == Trigger.OnPanelGetFocus) Play();
        }

        private void OnPanelLostFocus() {
            if (canPlay && trigger == Trigger.OnPanelLostFocus) Play();
        }
    
        public void Play() {
            if (AudioClips == null || AudioClips.Length == 0) {
                return;
            }
            // The integer Random.Range excludes its upper bound, so each index from 0 to Length-1
            // can be chosen. With a single clip, ChangeClip is skipped, but Awake has already
            // applied that clip's VolumeDict volume.
            if (AudioClips.Length > 1) {
                ChangeClip(UnityEngine.Random.Range(0, AudioClips.Length));
            }
            else {
                _audioClip = AudioClips[0];
            }
            
            // The coroutine reads _audioClip only when the delay ends, so another Play in the
            // meantime can change which clip it plays.
            if (delay > 0) StartCoroutine(PlayWithDelay());
            else {
                if (UISource == null) InitSource();
                UISource.pitch = pitch;
                UISource.loop = Loop;
                // Assigning clip and calling Play restarts the shared source. PlayOneShot lets
                // short sounds overlap without changing its clip.
                if (persistant || Loop) {
                    UISource.clip = _audioClip;
                    UISource.volume = volume * GameSettings.Data.SoundLevel;
                    UISource.Play();
                }
                else {
                    UISource.PlayOneShot(_audioClip, volume * GameSettings.Data.SoundLevel);
                }
            }
        }
    
        /// <summary>
        /// Acts on the shared source, so it also stops sounds started by other instances.
        /// </summary>
        public void Stop() {
            if (UISource == null) return;
            UISource.Stop();
        }
    
        private void InitSource() {
            GameObject soundSourceObj = new GameObject("UISoundSource");
            UISource = soundSourceObj.AddComponent<AudioSource>();
            UISource.playOnAwake = false;
            UISource.loop = Loop;
            UISource.bypassReverbZones = true;
            UISource.spatialBlend = 0f;
            DontDestroyOnLoad(soundSourceObj);
        }
    
        IEnumerator PlayWithDelay() {
            // Copies delay when the coroutine starts. Unscaled time lets the wait finish even when
            // Time.timeScale is 0.
            float d = delay;
            while (d > 0) {
                d -= Time.unscaledDeltaTime;
                yield return null;
            }
            if (UISource == null) InitSource();
            UISource.pitch = pitch;
            UISource.loop = Loop;
            if (persistant || Loop) {
                UISource.clip = _audioClip;
                UISource.volume = volume * GameSettings.Data.SoundLevel;
                UISource.Play();
            }
            else {
                UISource.PlayOneShot(_audioClip, volume * GameSettings.Data.SoundLevel);
            }
        }
    }
}
