/*
 * Re-materials and static-batches groups of scene objects under this object. For each group, the
 * module materials are cloned with their render queue shifted by order, the clones are swapped
 * onto the children's renderers, and the children are then batched together. matInModule and
 * newMaterials are index-aligned: the clone at index k replaces any slot holding matInModule[k].
 * newMaterials is rebuilt for every group, so each group gets its own clones and the field keeps
 * only the last group's.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshCombiner : MultiQuality {
    public List<Material> matInModule;
    public Material[] newMaterials;

    [SerializeField]
    public List<CombineData> combinedMesh = new List<CombineData>();

    [System.Serializable]
    public class CombineData {
        [SerializeField]
        public GameObject[] child;
    }

    [System.Serializable]
    public class QualityCombine {
        public Quality quality;
        public List<CombineData> combinedMesh;
    }

    public void Combine(int order) {
        List<GameObject> temp = new List<GameObject>();

        for (int i = 0; i < combinedMesh.Count; i++) {
            temp.Clear();
            CombineData insideData = combinedMesh[i];

            if (insideData == null) {
                continue;
            }

            int matCount = matInModule.Count;

            newMaterials = new Material[matCount];

            // newMaterials의 인스턴스를 생성합니다.
            for (int j = 0; j < matCount; j++) {
                newMaterials[j] = new Material(matInModule[j]);
                // For example, order 3 on a material with render queue 2000 gives queue 2003 and
                // appends "_003" to the name.
                newMaterials[j].renderQueue += order;
                newMaterials[j].name += "_" + order.ToString("000");
            }

            // 지형에 배치되어 있었던 오브젝트들의 Material을 교체합니다.
            for (int childCount = 0; childCount < insideData.child.Length; childCount++) {
                if (insideData.child[childCount] == null) {
                    continue;
                }
                MeshRenderer meshRenderer = insideData.child[childCount].GetComponent<MeshRenderer>();
                if (meshRenderer != null) {
                    int meshMatCount = meshRenderer.sharedMaterials.Length;
                    Material[] mats = meshRenderer.sharedMaterials;

                    for (int n = 0; n < meshMatCount; n++) {
                        for (int k = 0; k < matCount; k++) {
                            // Materials are matched by reference to the shared originals. Slots
                            // holding any other material stay unchanged, and the first match wins.
                            if (mats[n] == matInModule[k]) {
                                mats[n] = newMaterials[k];
                                break;
                            }
                        }
                    }

                    meshRenderer.materials = mats;
                }
            }

            for (int combineNum = 0; combineNum < insideData.child.Length; combineNum++) {
                if (insideData.child[combineNum] != null) {
                    temp.Add(insideData.child[combineNum]);
                }
            }

            if (temp.Count > 0) {
                // This runs after the swap because static batching groups meshes by material. Null
                // children were skipped above, and an empty group is never passed.
                StaticBatchingUtility.Combine(temp.ToArray(), gameObject);
            }
        }
    }
}
