// Stand-in for Unity's legacy Animation, AnimationClip and AnimationState (UnityEngine): play state on scaled time; curves are not applied.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class AnimationClip : Object {
        readonly List<AnimationCurve> curves = new List<AnimationCurve>();

        public AnimationClip() { name = ""; }

        public float length { get { float l = 0; foreach (AnimationCurve c in curves) foreach (Keyframe k in c.keys) l = Math.Max(l, k.time); return l; } }
        /// <summary>
        /// The path, type and property name are ignored in this stub, so the curve only feeds
        /// length, unlike Unity, whose SetCurve animates that property of the object at that path.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves.Add(curve); }
    }

    public class AnimationState {
        internal bool playing;
        float startedAt, baseTime;
        public string name;
        public AnimationClip clip;
        public float speed = 1f;

        public float length => clip != null ? clip.length : 0f;
        public float time {
            get { return playing ? baseTime + (Time.time - startedAt) * speed : baseTime; }
            set { baseTime = value; startedAt = Time.time; }
        }

        // Plays once: ends at the clip's end, or at its start when played backwards.
        internal bool Running => playing && (speed >= 0 ? time < length : time > 0);
    }

    public class Animation : Behaviour {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName) {
            AnimationState s = this[newName];
            if (s == null) states.Add(s = new AnimationState { name = newName });
            s.clip = clip;
        }

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name) {
            if (this[name] == null && clip != null && clip.name == name) AddClip(clip, name);
            AnimationState s = this[name];
            if (s == null || !isActiveAndEnabled) return false;
            foreach (AnimationState o in states) o.playing = false;
            s.time = s.speed < 0 ? s.length : 0f;
            s.playing = true;
            return true;
        }

        public bool isPlaying => states.Exists(s => s.Running);
    }
}
