/*
 * Splits a scene into slices along z so their meshes can be combined at runtime. In the editor,
 * AnalyzeScene picks the renderers to keep under rootGO for the active quality level. It takes one
 * LOD level per LODGroup, chosen by x distance from this object, plus meshes outside LOD groups,
 * and measures the box spanned by their centers. ReSetModules then replaces all children with
 * evenly deep Module slices and gives each slice the meshes whose center z falls inside it. At
 * Awake each slice rebuilds, then the LOD group objects and roots are destroyed, so AnalyzeScene
 * must have run before play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations;

public class ModulBuilder : MonoBehaviour
{
    /// <summary>
    /// Chooses filled or wire cubes for the LOD distance gizmos in OnDrawGizmosSelected.
    /// </summary>
    public bool solid;
    /// <summary>
    /// Index into settingsLvl; every method reads settingsLvl[quality], so this picks which of the
    /// three settings is analyzed, drawn and applied at Awake.
    /// </summary>
    [Range(0, 2)]
    public int quality;

    /// <summary>
    /// One entry per z slice, refilled by ReSetModules and walked by Awake to rebuild each Module.
    /// </summary>
    [SerializeField]
    moduleObj[] modulesList;

    /// <summary>
    /// LODGroup objects of the sorted meshes, collected in ReSetModules and destroyed in Awake; a
    /// group is added once per sorted renderer under it, so it can repeat.
    /// </summary>
    [SerializeField] List<GameObject> objWithLOD;

    /// <summary>
    /// Axis-aligned box, as min and max corners, over the bounds centers of the chosen meshes;
    /// pivot holds the builder position at the time it was measured.
    /// </summary>
    [System.Serializable]
    public class sceneDim
    {
        public Vector3 pivot;
        public Vector3 minVal, maxVal;

        public sceneDim()
        {
            pivot = new Vector3(0, 0, 0);
            minVal = new Vector3(0, 0, 0);
            maxVal = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Copying startPt into both corners starts the box as a single point, so the first mesh
        /// center, not the origin, seeds min and max.
        /// </summary>
        public sceneDim(Vector3 pivPT, Vector3 startPt)
        {
            pivot = pivPT;
            minVal = new Vector3(startPt.x, startPt.y, startPt.z);
            maxVal = new Vector3(startPt.x, startPt.y, startPt.z);
        }
    }

    [System.Serializable]
    public class GraphicSettings
    {
        public Vector3 moduleSize;//Vector with valules: lenght/hight/width for one Module
        public float length;//gizmo size
        public float hight;// gizmo size

        /// <summary>
        /// Thresholds on the x distance from the builder; level q is chosen when a renderer lies
        /// closer than distancesForLod[q] and no lower index also fits.
        /// </summary>
        public float[] distancesForLod;

        [HideInInspector]
        public sceneDim dimmensions;

        /// <summary>
        /// Objects scanned for meshes and destroyed in Awake; RootGOToRemove is only destroyed.
        /// </summary>
        public GameObject[] rootGO;
        public GameObject[] RootGOToRemove;

        /// <summary>
        /// Copy of qualityMeshes.Count set by AnalyzeScene.
        /// </summary>
        public int qualityMeshesCount;
        public List<Renderer> qualityMeshes;
        [HideInInspector]
        public Vector3 gizmoCenter;
        [HideInInspector]
        public Vector3 gizmoSize;
        /// <summary>
        /// Highest lodValue at which a single-level group tagged ForceAddAsQualityMesh is still
        /// kept when forceAll0LOD is set; with the default -1 no lodValue passes, since a tested
        /// value is at least 0.
        /// </summary>
        public int RangeOfForceAll0LOD = -1;

        public bool forceAll0LOD;                                   
    }

    /// <summary>
    /// Indexed by quality, so it needs three entries to cover the 0 to 2 range.
    /// </summary>
    [SerializeField]
    GraphicSettings[] settingsLvl = new GraphicSettings[3];

    /// <summary>
    /// Rebuilds settings.qualityMeshes in two passes: first one LOD level per LODGroup under each
    /// root, then each other MeshRenderer whose direct parent has no LODGroup. The list is reset
    /// first, so a call with no roots leaves it empty.
    /// </summary>
    private void SelectQualityMeshes(GraphicSettings settings)
    {
        settings.qualityMeshes = new List<Renderer>();

        if (settings.rootGO.Length == 0) return;

        int rootGONum = settings.rootGO.Length;
        int q0Range = settings.RangeOfForceAll0LOD;

        for (int i = 0; i < rootGONum; i++)
        {
            GameObject rootGO = settings.rootGO[i];
            LODGroup[] listLODgroup = rootGO.GetComponentsInChildren<LODGroup>(true);

            for (int j = 0, LODgroup = listLODgroup.Length; j < LODgroup; j++)
            {
                LOD[] modlodgroup = listLODgroup[j].GetLODs();
                // Stays -1 when no renderer lies within any distance, including when
                // distancesForLod is empty; then only the Building branch below can add anything.
                int lodValue = -1;
                // Every renderer of every level can overwrite lodValue, so the last renderer in
                // level order that fits any distance decides which level is kept.
                for (int k = 0; k < modlodgroup.Length; k++)
                {
                    Renderer[] rend = modlodgroup[k].renderers;
                    for (int l = 0; l < rend.Length; l++)
                        for (int q = settings.distancesForLod.Length - 1; q >= 0; q--)
                        {
                            if (rend[l] != null)
                            {
                                // Only the x axis counts. Since q runs downward, the last hit is
                                // the smallest fitting level: with distances 50, 100, 200 and a
                                // gap of 80, q 2 then q 1 match, so lodValue becomes 1.
                                if ((Mathf.Abs(this.transform.position.x - rend[l].bounds.center.x)) < settings.distancesForLod[q])
                                {
                                    lodValue = q;
                                }
                            }
                        }
                }

                // Keeps only the renderers of the chosen level; the group's other levels stay out
                // of the list.
                if (modlodgroup.Length > lodValue && lodValue >= 0)
                {
                    LOD proper = modlodgroup[lodValue];
                    Renderer[] properRend = proper.renderers;
                    for (int p = 0; p < properRend.Length; p++)
                    {
                        settings.qualityMeshes.Add(properRend[p]);                       
                    }
                }
                else if (modlodgroup.Length == 1 && listLODgroup[j].CompareTag("Building"))
                {
                    // Single-level groups tagged Building are kept whole, even when no renderer
                    // lies within any LOD distance.
                    LOD properSingle = modlodgroup[0];
                    Renderer[] properRend1 = properSingle.renderers;
                    for (int p = 0; p < properRend1.Length; p++)
                    {
                        settings.qualityMeshes.Add(properRend1[p]);
                    }
                }
                else if (settings.forceAll0LOD && listLODgroup[j].gameObject.CompareTag("ForceAddAsQualityMesh") && lodValue >= 0 && lodValue <= q0Range && modlodgroup.Length==1)
                {
                    // Reached for a single-level group not tagged Building whose lodValue is 1 or
                    // more, past its only level; that level is still kept when lodValue is no
                    // greater than RangeOfForceAll0LOD.
                    LOD properSingle = modlodgroup[0];
                    Renderer[] properRend1 = properSingle.renderers;
                    for (int p = 0; p < properRend1.Length; p++)
                    {
                        settings.qualityMeshes.Add(properRend1[p]);
                    }
                }
            }
        }

        // Second pass for meshes outside LOD groups: a renderer whose parent holds a LODGroup is
        // skipped, so levels not picked above stay out, and Contains stops a renderer picked above
        // from being added twice.
        for (int i = 0; i < rootGONum; i++)
        {

            GameObject rootGO = settings.rootGO[i];
            MeshRenderer[] meshes = rootGO.GetComponentsInChildren<MeshRenderer>(true);
            for (int j = 0, meshNum = meshes.Length; j < meshNum; j++)
            {
                if (!settings.qualityMeshes.Contains(meshes[j]) && meshes[j].transform.parent.GetComponent<LODGroup>() == null)
                {
                    settings.qualityMeshes.Add(meshes[j]);
                }
            }
        }
    }
    /// <summary>
    /// Measures and slices the active level; with no roots or no chosen meshes it returns after
    /// clearing objWithLOD, leaving the earlier box and modules as they were.
    /// </summary>
    public void AnalyzeScene()
    {
        GraphicSettings settings = settingsLvl[quality];

        SelectQualityMeshes(settings);

        settings.qualityMeshesCount = settings.qualityMeshes.Count;

        objWithLOD = new List<GameObject>();

        if (settings.rootGO.Length == 0 || settings.qualityMeshes.Count == 0)
        {
            return;
        }

        // The box spans bounds centers, not full extents, so a mesh can reach past it by up to
        // half its own size.
        settings.dimmensions = new sceneDim(transform.position, settings.qualityMeshes[0].bounds.center);

        for (int i = 0; i < settings.qualityMeshes.Count; i++)
        {
            Vector3 vector = settings.qualityMeshes[i].bounds.center;

            if (vector.x < settings.dimmensions.minVal.x) settings.dimmensions.minVal.x = vector.x;
            if (vector.x > settings.dimmensions.maxVal.x) settings.dimmensions.maxVal.x = vector.x;

            if (vector.y < settings.dimmensions.minVal.y) settings.dimmensions.minVal.y = vector.y;
            if (vector.y > settings.dimmensions.maxVal.y) settings.dimmensions.maxVal.y = vector.y;

            if (vector.z < settings.dimmensions.minVal.z) settings.dimmensions.minVal.z = vector.z;
            if (vector.z > settings.dimmensions.maxVal.z) settings.dimmensions.maxVal.z = vector.z;
        }

        ReSetModules();
    }
    /// <summary>
    /// Rebuilds the slices from settings.dimmensions as stored by AnalyzeScene: redraws the gizmo
    /// box, destroys every child, creates the slice objects and sorts qualityMeshes into them.
    /// </summary>
    public void ReSetModules()
    {
        recalcGizmo();
        GraphicSettings settings = settingsLvl[quality];

        //Clear Child
        GameObject[] children;
        // Children are gathered into an array first because detaching and destroying shift child
        // indices; DestroyImmediate removes them at once, also outside play mode.
        int nCount = transform.childCount;

        children = new GameObject[nCount];
        for (int i = 0; i < nCount; ++i)
        {
            children[i] = transform.GetChild(i).gameObject;
        }
        transform.DetachChildren();

        for (int i = 0; i < nCount; ++i)
        {
            DestroyImmediate(children[i]);
        }

        // With a non-positive moduleSize.z no slices are created and modulesList keeps its earlier
        // array.
        if (settings.moduleSize.z > 0)
        {
            // A depth of 250 with moduleSize.z 100 gives 3 slices covering 300, and a depth of
            // 200 gives 3 too, so the lowest mesh sits inside the last slice. If all meshes share
            // one z, one slice is made.
            int numberModules = (int)((settings.dimmensions.maxVal.z - settings.dimmensions.minVal.z) / settings.moduleSize.z) + 1;

            modulesList = new moduleObj[numberModules];
            children = new GameObject[numberModules];

            // Walks slice centers down from maxVal.z: with maxVal.z 300 and moduleSize.z 100,
            // centers are 250, 150 and 50, each slice spanning its center plus and minus 50.
            float cumwidht = settings.moduleSize.z / 2;

            for (var i = 0; i < numberModules; i++)
            {
                modulesList[i] = new moduleObj();
                GameObject tempHolder = new GameObject("Module:" + (i + 1).ToString("000"));
                float x = (settings.dimmensions.maxVal.x + settings.dimmensions.minVal.x) / 2;
                float y = (settings.dimmensions.maxVal.y + settings.dimmensions.minVal.y) / 2;
                float z = settings.dimmensions.maxVal.z - cumwidht;
                tempHolder.transform.position = new Vector3(x, y, z);
                tempHolder.transform.parent = this.transform;

                // The ModuleParent tag must exist in the project, as Unity rejects assigning an
                // undefined tag.
                tempHolder.tag = "ModuleParent";

                cumwidht += settings.moduleSize.z;

                var script = (Module)tempHolder.AddComponent(typeof(Module));
                script.orderNr = i;
                script.gizmoCenter = tempHolder.transform.position;
                script.gizmoSize = new Vector3(settings.gizmoSize.x, settings.gizmoSize.y, settings.moduleSize.z);
                // Slice bounds take x and y from the whole box and z from the slice center plus
                // and minus half the depth.
                script.boundryMin = new Vector3(settings.dimmensions.minVal.x, settings.dimmensions.minVal.y, tempHolder.transform.position.z - (settings.moduleSize.z / 2));
                script.boundryMax = new Vector3(settings.dimmensions.maxVal.x, settings.dimmensions.maxVal.y, tempHolder.transform.position.z + (settings.moduleSize.z / 2));

                modulesList[i].module = script;
                modulesList[i].combiner = (MeshCombiner)tempHolder.AddComponent(typeof(MeshCombiner));
            }
        }
        //Sorting
        for (var i = 0; i < modulesList.Length; i++)
        {
            List<GameObject> leftoverminus = new List<GameObject>();
            float minVal = modulesList[i].module.boundryMin.z;
            float maxVal = modulesList[i].module.boundryMax.z;

            for (int j = 0; j < settings.qualityMeshes.Count; j++)
            {
                float meshPosZ = settings.qualityMeshes[j].bounds.center.z;
                // Half-open range: a center exactly on a shared face, such as z 200 between (100,
                // 200] and (200, 300], goes only to the lower slice, so no mesh lands in two
                // slices.
                if (minVal < meshPosZ && meshPosZ <= maxVal)
                {
                    leftoverminus.Add(settings.qualityMeshes[j].gameObject);

                    //LOD Group ||----------------
                    LODGroup LODcheck = settings.qualityMeshes[j].gameObject.GetComponentInParent<LODGroup>();
                    if (LODcheck != null)
                    {
                        objWithLOD.Add(LODcheck.gameObject);
                    }
                }
            }
            modulesList[i].module.moduleObjects = leftoverminus.ToArray();
            // Called only after moduleObjects is set, because SetBuilder reads it.
            modulesList[i].module.SetBuilder();
        }
    }
    /// <summary>
    /// Turns every LOD distance of the active level into its absolute value, in place.
    /// </summary>
    private void orderDisForLOD()
    {
        for (int i = 0; i < settingsLvl[quality].distancesForLod.Length; i++)
            settingsLvl[quality].distancesForLod[i] = Mathf.Abs(settingsLvl[quality].distancesForLod[i]);
    }

    /// <summary>
    /// Center and non-negative size of the stored box, used for the yellow gizmo and for slice
    /// gizmo sizes.
    /// </summary>
    void recalcGizmo()
    {
        settingsLvl[quality].gizmoCenter = new Vector3((settingsLvl[quality].dimmensions.maxVal.x + settingsLvl[quality].dimmensions.minVal.x) / 2, (settingsLvl[quality].dimmensions.maxVal.y + settingsLvl[quality].dimmensions.minVal.y) / 2, (settingsLvl[quality].dimmensions.maxVal.z + settingsLvl[quality].dimmensions.minVal.z) / 2);
        settingsLvl[quality].gizmoSize = new Vector3(Mathf.Abs(settingsLvl[quality].dimmensions.maxVal.x - settingsLvl[quality].dimmensions.minVal.x), Mathf.Abs(settingsLvl[quality].dimmensions.maxVal.y - settingsLvl[quality].dimmensions.minVal.y), Mathf.Abs(settingsLvl[quality].dimmensions.maxVal.z - settingsLvl[quality].dimmensions.minVal.z));
    }
    void OnDrawGizmosSelected()
    {
         Gizmos.color = Color.yellow;
         Gizmos.DrawWireCube(settingsLvl[quality].gizmoCenter, settingsLvl[quality].gizmoSize);

        if (solid)
        {
            // Draws from the farthest level inward; each box is centered on the builder, twice the
            // distance wide on x to match the distance test on either side, with hight and length
            // as y and z.
            for (int i = settingsLvl[quality].distancesForLod.Length - 1; i >= 0; i--)
            {
                // Opacity falls as 1/i: level 1 gets 1, level 2 gets 0.5.
                float opac = 1f / i;
                Gizmos.color = new Color(0.5f, 0.5f, 0.5f, opac);
                Gizmos.DrawCube(transform.position + new Vector3(0, 0, 0), new Vector3(settingsLvl[quality].distancesForLod[i] * 2, settingsLvl[quality].hight, settingsLvl[quality].length));
            }
        }
        else
        {
            for (int i = settingsLvl[quality].distancesForLod.Length - 1; i >= 0; i--)
            {
                float opac = 1f / i;
                Gizmos.color = new Color(opac, opac, opac);
                Gizmos.DrawWireCube(transform.position + new Vector3(0, 0, 0), new Vector3(settingsLvl[quality].distancesForLod[i] * 2, settingsLvl[quality].hight, settingsLvl[quality].length));
            }

        }
    }

    /// <summary>
    /// Each slice rebuilds first, moving its objects under itself, so destroying the LOD group
    /// objects and roots afterwards no longer takes those objects along as children.
    /// </summary>
    void Awake()
    {
        GraphicSettings settings = settingsLvl[quality];

        for (int i = 0; i < modulesList.Length; i++)
        {
            modulesList[i].module.RebuildModule();
        }

        int objWithLODNum = objWithLOD.Count;
        for (int i = 0; i < objWithLOD.Count; i++)
        {
            // The null check skips entries already destroyed, which happens when one group was
            // recorded more than once.
            if (objWithLOD[i] != null)
                DestroyImmediate(objWithLOD[i]);
        }

        for (int i = 0; i < settings.rootGO.Length; i++)
        {
            GameObject child = settings.rootGO[i];
            // Destroy, unlike DestroyImmediate above, removes the roots at the end of the frame.
            Destroy(child);
        }
        for (int i = 0, childCount = settings.RootGOToRemove.Length; i < childCount; i++)
        {
            GameObject child = settings.RootGOToRemove[i];
            Destroy(child);
        }
    }
    /// <summary>
    /// Pairs a slice's Module with the MeshCombiner added on the same object.
    /// </summary>
    [System.Serializable]
    public class moduleObj
    {
        public Module module;
        public MeshCombiner combiner;
    }
}
