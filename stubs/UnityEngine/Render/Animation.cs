// Stand-in for UnityEngine (engine not rebuilt): Animator, Animation, ParticleSystem (state only; timed by game time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    // Parameters are kept.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        /// <summary>
        /// No state machine reads these parameters, so a trigger stays set until ResetTrigger or
        /// Rebind, unlike Unity, where a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void Rebind() => parameters.Clear();
    }

    public class Animation : Behaviour { }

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
