/*
 * Holds one z slice's objects. When rebuilt, it moves them under itself, turns off probes, motion
 * vectors and shadows on their mesh renderers, and asks its MeshCombiner to combine them with its
 * order number. ModulBuilder fills the fields and calls SetBuilder in the editor, then calls
 * RebuildModule at Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class Module : MonoBehaviour 
{
    public int orderNr;

    public MeshCombiner moduleCombiner;

    public bool showObjInModule;

    /// <summary>
    /// Slice box; its z range (min, max] decided which meshes ModulBuilder placed in moduleObjects.
    /// </summary>
    public Vector3 boundryMin, boundryMax;
    public Vector3 gizmoCenter;
    public Vector3 gizmoSize;

    public GameObject[] moduleObjects;

    /// <summary>
    /// The renderer list is cleared before returning; the lasting effect is finding moduleCombiner
    /// when unset, and GetComponentInChildren also searches this object, where ModulBuilder adds
    /// it.
    /// </summary>
    public void SetBuilder()
    {
        List<MeshRenderer> mshList = new List<MeshRenderer>();
        for (int i = 0; i < moduleObjects.Length; i++)
        {
            MeshRenderer msh = moduleObjects[i].GetComponent<MeshRenderer>();
            mshList.Add(msh);
        }
        if (moduleCombiner == null)
        {
            moduleCombiner = GetComponentInChildren<MeshCombiner>();
        }
        mshList.Clear();
    }

    void FlatHierarchy()
    {
        for (int i = 0; i < moduleObjects.Length; i++)
        {
            moduleObjects[i].transform.parent = this.gameObject.transform;
        }
    }

    /// <summary>
    /// Null entries are skipped; every MeshRenderer below each object, inactive ones included,
    /// loses light and reflection probes, motion vectors and both shadow casting and receiving.
    /// </summary>
    void DisableMeshSettings()
    {
        int lenght = moduleObjects.Length;
        for (int i = 0; i < lenght; i++)
        {
            GameObject go = moduleObjects[i];

            if(go == null)
            {
                continue;
            }

            MeshRenderer[] children = go.GetComponentsInChildren<MeshRenderer>(true);
            foreach (MeshRenderer _meshRenderer in children)
            {
                _meshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
                _meshRenderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
                _meshRenderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
                _meshRenderer.receiveShadows = false;
                _meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
            }
        }
    }

    /// <summary>
    /// moduleCombiner must be set, as SetBuilder does, or the Combine call at the end throws.
    /// </summary>
    public void RebuildModule()
    {
        for (var i = 0; i < moduleObjects.Length; i++)
        {
            moduleObjects[i].transform.parent = this.gameObject.transform;
        }
        FlatHierarchy();

        DisableMeshSettings();

        moduleCombiner.Combine(orderNr);
    }
}
