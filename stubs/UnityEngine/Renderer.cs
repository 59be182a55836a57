// Stand-in for Unity's Renderer and MeshRenderer (UnityEngine): materials, flags and world bounds as data.
using UnityEngine.Rendering;

namespace UnityEngine {
    public enum MotionVectorGenerationMode { Camera, Object, ForceNoMotion }

    public class Renderer : Component {
        // The renderer each copy was made for (Unity's material owner): a copied renderer, or one given a material, copies it on read.
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Material, Renderer> madeFor = new System.Runtime.CompilerServices.ConditionalWeakTable<Material, Renderer>();

        Material[] mats = new Material[0];

        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;
        public bool isPartOfStaticBatch { get; internal set; }
        public Transform staticBatchRootTransform { get; internal set; }

        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { Assign(With0(value)); } }
        public Material[] sharedMaterials => (Material[])mats.Clone();
        public Material material { get { Instance(); return sharedMaterial; } set { Assign(With0(value)); } }
        /// <summary>
        /// Set-only in this stub; Unity's materials also has a getter, which returns per-renderer
        /// instanced copies.
        /// </summary>
        public Material[] materials { set { Assign(value); } }

        Material[] With0(Material m) {
            Material[] a = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
            a[0] = m;
            return a;
        }

        void Assign(Material[] a) {
            mats = a != null ? (Material[])a.Clone() : new Material[0];
        }

        void Instance() {
            Material[] a = (Material[])mats.Clone();
            for (int i = 0; i < a.Length; i++) {
                if (a[i] == null || madeFor.TryGetValue(a[i], out Renderer r) && r == this) continue;
                a[i] = new Material(a[i]) { name = a[i].name + " (Instance)" };
                madeFor.Add(a[i], this);
            }
            mats = a;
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
