// Stand-in for Unity's LODGroup and LOD (UnityEngine): level-of-detail settings as data.
using System;

namespace UnityEngine {
    public struct LOD {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;
        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers) { this.screenRelativeTransitionHeight = screenRelativeTransitionHeight; this.renderers = renderers; }
    }

    public class LODGroup : Component {
        LOD[] lods = new LOD[0];
        public Vector3 localReferencePoint;
        public float size = 1f;

        public LOD[] GetLODs() => Copy(lods);
        public void SetLODs(LOD[] value) { lods = Copy(value); RecalculateBounds(); }

        static LOD[] Copy(LOD[] src) {
            LOD[] r = (LOD[])src.Clone();
            for (int i = 0; i < r.Length; i++) r[i].renderers = r[i].renderers != null ? (Renderer[])r[i].renderers.Clone() : new Renderer[0];
            return r;
        }

        // Fits the reference point and size around every renderer of every level.
        public void RecalculateBounds() {
            Bounds? b = null;
            foreach (LOD l in lods)
                foreach (Renderer r in l.renderers)
                    if (r != null) { Bounds rb = r.bounds; if (b.HasValue) rb.Encapsulate(b.Value); b = rb; }
            if (!b.HasValue) return;
            Vector3 e = b.Value.size, s = transform.lossyScale;
            localReferencePoint = transform.InverseTransformPoint(b.Value.center);
            size = Math.Max(e.x, Math.Max(e.y, e.z)) / Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Max(Math.Abs(s.z), 1e-6f)));
        }
    }
}
