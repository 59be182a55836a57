// Stand-in for Unity's legacy Animation, AnimationClip and AnimationState (UnityEngine): play state on scaled time; curves are not applied.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object {
        readonly List<AnimationCurve> curves = new List<AnimationCurve>();
        public WrapMode wrapMode;

        public AnimationClip() { name = ""; }

        public float length { get { float l = 0; foreach (AnimationCurve c in curves) foreach (Keyframe k in c.keys) l = Math.Max(l, k.time); return l; } }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { curves.Add(curve); }
    }

    public class AnimationState {
        internal bool playing;
        float startedAt, baseTime;
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public WrapMode wrapMode;

        public float length => clip != null ? clip.length : 0f;
        public float time {
            get { return playing ? baseTime + (Time.time - startedAt) * speed : baseTime; }
            set { baseTime = value; startedAt = Time.time; }
        }

        // Once and Clamp end at the clip's end (or start when played backwards); the other modes run until stopped.
        internal bool Running {
            get {
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : clip != null ? clip.wrapMode : WrapMode.Default;
                return playing && (w > WrapMode.Once || (speed >= 0 ? time < length : time > 0));
            }
        }
    }

    public class Animation : Behaviour {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;
        public WrapMode wrapMode;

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
            if (s.wrapMode == WrapMode.Default) s.wrapMode = wrapMode;
            s.time = s.speed < 0 ? s.length : 0f;
            s.playing = true;
            return true;
        }

        public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0; } }

        public bool isPlaying => states.Exists(s => s.Running);
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.Running; }
    }
}
