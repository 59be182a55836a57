// Stand-in for Unity's StaticBatchingUtility (UnityEngine): marks renderers as statically batched under a root; nothing moves.
namespace UnityEngine {
    public static class StaticBatchingUtility {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) {
            foreach (GameObject go in gos)
                if (go != null)
                    foreach (MeshRenderer r in go.GetComponents<MeshRenderer>())
                        if (!r.isPartOfStaticBatch) {
                            r.isPartOfStaticBatch = true;
                            r.staticBatchRootTransform = staticBatchRoot != null ? staticBatchRoot.transform : null;
                        }
        }
    }
}
