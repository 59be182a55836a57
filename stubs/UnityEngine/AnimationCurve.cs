// Stand-in for Unity's AnimationCurve and Keyframe (UnityEngine): Hermite curves, clamped at both ends.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public struct Keyframe {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve {
        List<Keyframe> k = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys {
            get { return k.ToArray(); }
            set { k = new List<Keyframe>(value); k.Sort((a, b) => a.time.CompareTo(b.time)); }
        }

        public float Evaluate(float t) {
            if (k.Count == 0) return 0;
            // Times outside the keys always clamp to the end values in this stub, unlike Unity,
            // whose curve can also loop or ping-pong through preWrapMode and postWrapMode.
            if (t <= k[0].time) return k[0].value;
            if (t >= k[k.Count - 1].time) return k[k.Count - 1].value;
            int i = k.FindIndex(e => e.time >= t);
            Keyframe a = k[i - 1], b = k[i];
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
        }
    }
}
