// Stand-in for UnityEngine (engine not rebuilt): Animator, Animation, AnimationClip, AnimationState, ParticleSystem (state only; timed by game time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    // Parameters and the last Play request are kept and can be read back.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public string currentState;
        public int rebindCount;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => currentState = stateName;
        public void Rebind() { parameters.Clear(); currentState = null; rebindCount++; }
    }

    public class AnimationClip : Object
    {
        public float length = 1f, frameRate = 60f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        internal float started;
        internal bool playing;
        public AnimationClip clip;
        public string name;
        public float speed = 1f, weight = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public float length => clip != null ? clip.length : 0f;
        bool Loops => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
        public float time { get => playing ? (Time.time - started) * speed : 0f; set => started = Time.time - value / (speed == 0 ? 1 : speed); }
        internal bool Running() { if (playing && !Loops && time >= length) playing = enabled = false; return playing; }
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationClip _clip;
        public WrapMode wrapMode;
        public AnimationClip clip { get => _clip; set { _clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
        public AnimationState this[string name] => states.Find(s => s.name == name);
        public void AddClip(AnimationClip c, string name) { states.RemoveAll(s => s.name == name); states.Add(new AnimationState { clip = c, name = name, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode }); }
        public bool isPlaying { get { bool any = false; foreach (var s in states) any |= s.Running(); return any; } }
        public bool Play() => _clip != null && Play(_clip.name);
        public bool Play(string name)
        {
            var st = this[name];
            if (st == null) return false;
            foreach (var s in states) if (s != st) s.playing = s.enabled = false;
            st.playing = st.enabled = true; st.started = Time.time;
            return true;
        }
        public void Stop() { foreach (var s in states) s.playing = s.enabled = false; }
        public void Stop(string name) { var s = this[name]; if (s != null) s.playing = s.enabled = false; }
    }

    // Time runs on Time.time while playing; Simulate advances it by hand and leaves the system paused, as in Unity.
    public class ParticleSystem : Component
    {
        bool playing, paused;
        float elapsed, stamp;
        public float duration = 5f;
        public bool loop = true, playOnAwake = true;
        void Advance() { if (playing && !paused) elapsed += Time.time - stamp; stamp = Time.time; if (playing && !loop && elapsed >= duration) playing = false; }
        public bool isPlaying { get { Advance(); return playing && !paused; } }
        public float time
        {
            get { Advance(); return loop && duration > 0 ? elapsed % duration : Math.Min(elapsed, duration); }
            set { Advance(); elapsed = value; }
        }
        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) { p.Advance(); if (!p.playing) p.elapsed = 0; p.playing = true; p.paused = false; } }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) { p.Advance(); p.playing = p.paused = false; p.elapsed = 0; } }
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var p in Systems(withChildren)) { p.Advance(); p.elapsed = restart ? t : p.elapsed + t; p.playing = p.paused = true; }
        }
    }
}
