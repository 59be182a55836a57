// Stand-in for Unity's Bounds and Ray (UnityEngine): axis-aligned boxes and rays.
using System;

namespace UnityEngine {
    public struct Bounds {
        Vector3 c, e;
        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }

        public Vector3 center => c;
        public Vector3 size => e * 2f;
        public Vector3 min => c - e;
        public Vector3 max => c + e;

        public void SetMinMax(Vector3 min, Vector3 max) { e = (max - min) * 0.5f; c = min + e; }
        public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }

        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;

        // Slab test; distance 0 when the ray starts inside.
        public bool IntersectRay(Ray ray, out float distance) {
            float t0 = 0, t1 = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            distance = 0;
            for (int i = 0; i < 3; i++) {
                if (Math.Abs(d[i]) < 1e-9f) {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
            }
            distance = t0;
            return t0 <= t1;
        }

        // The world box around these local bounds under a transform matrix.
        internal Bounds Transformed(Matrix4x4 m) {
            Bounds w = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
            Vector3 mn = min, mx = max;
            for (int i = 1; i < 8; i++)
                w.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return w;
        }

    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }
}
