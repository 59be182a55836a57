// Stand-in for Unity's Renderer and MeshRenderer (UnityEngine): materials, flags and world bounds as data.
using UnityEngine.Rendering;

namespace UnityEngine {
    public enum MotionVectorGenerationMode { Camera, Object, ForceNoMotion }

    public class Renderer : Component {
        // Says which renderer made its own copies; a field-by-field copy of the renderer starts from the shared ones.
        class Owner { public Renderer r; }

        Material[] mats = new Material[0];
        Owner instancedBy;

        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;
        public bool isPartOfStaticBatch { get; internal set; }
        public Transform staticBatchRootTransform { get; internal set; }

        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { Assign(With0(value), false); } }
        public Material[] sharedMaterials => (Material[])mats.Clone();
        public Material material { get { Instance(); return sharedMaterial; } set { Assign(With0(value), true); } }
        public Material[] materials { set { Assign(value, true); } }

        Material[] With0(Material m) {
            Material[] a = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
            a[0] = m;
            return a;
        }

        void Assign(Material[] a, bool own) {
            mats = a != null ? (Material[])a.Clone() : new Material[0];
            instancedBy = own ? new Owner { r = this } : null;
        }

        void Instance() {
            if (instancedBy != null && instancedBy.r == this) return;
            Material[] a = new Material[mats.Length];
            for (int i = 0; i < a.Length; i++)
                if (mats[i] != null) a[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
            Assign(a, true);
        }

        protected virtual Bounds LocalBounds() => new Bounds();
        public Bounds bounds => LocalBounds().Transformed(transform.localToWorldMatrix);
    }

    public class MeshRenderer : Renderer {
        protected override Bounds LocalBounds() {
            MeshFilter f = GetComponent<MeshFilter>();
            return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.LocalBounds();
        }
    }
}
