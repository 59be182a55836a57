/*
 * Rebuilds each active LODGroup on this object or below it from the names of its direct children.
 * A child whose name contains LOD followed by an index joins that level. Transition heights come
 * from screenRelativeTransitionPerc as percentages. It runs from the component's context menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class resetLODGroups : MonoBehaviour
{
    int maxLOD;
    public float[] screenRelativeTransitionPerc;

    public LODGroup[] childrenLODG;

    [ContextMenu("ResetInChildren")]
    public void ResetInChildren()
    {
        // The percentage count caps how many level indices are searched.
        maxLOD = screenRelativeTransitionPerc.Length;
        childrenLODG = GetComponentsInChildren<LODGroup>();

        for (int i = 0; i < childrenLODG.Length; i++)
        {
            ResetLODFromchildren(childrenLODG[i]);
        }
    }

    void ResetLODFromchildren(LODGroup workingObj)
    {
        Transform childGO = workingObj.transform;

        // Ends one past the highest index found: children Tree_LOD0 and Tree_LOD2 with four
        // percentages mark levels 0 and 2 and give three levels.
        int lastIndex = 0;

        bool[] lodIndex = new bool[maxLOD];

        for (int i = 0; i < maxLOD; i++)
        {
            lodIndex[i] = false;
        }

        for (int i = 0; i < childGO.childCount; i++)
        {
            for (int j = 0; j < maxLOD; j++)
            {
                if (workingObj.transform.GetChild(i).name.Contains("LOD" + j))
                {
                    lodIndex[j] = true;
                    if (j + 1 > lastIndex)
                    {
                        lastIndex = j + 1;
                    }
                }
            }
        }
        if (lastIndex > 0)
        {
            LOD[] lods = new LOD[lastIndex];

            for (int i = 0; i < lastIndex; i++)
            {
                // A level with no matching child keeps its height, with no renderers.
                if (lodIndex[i] == true)
                {
                    List<Renderer> rend = new List<Renderer>();

                    for (int j = 0; j < childGO.childCount; j++)
                    {
                        if (childGO.GetChild(j).name.Contains("LOD" + i))
                            rend.Add(childGO.GetChild(j).GetComponent<Renderer>());
                    }
                    // Percent to fraction: 60 becomes a transition at 0.6 of screen height.
                    lods[i] = new LOD(screenRelativeTransitionPerc[i] / 100, rend.ToArray());
                }
                else
                {
                    lods[i] = new LOD(screenRelativeTransitionPerc[i] / 100, new Renderer[0]);
                }
            }

            workingObj.SetLODs(lods);

        }
        else
        {
            // With no name match every direct child joins one level at the first percentage, so
            // the array needs at least one entry.
            List<Renderer> rend = new List<Renderer>();

            for (int j = 0; j < childGO.childCount; j++)
            {
                rend.Add(childGO.GetChild(j).GetComponent<Renderer>());
            }

            LOD[] lods = new LOD[1];
            lods[0] = new LOD(screenRelativeTransitionPerc[0] / 100, rend.ToArray());
            workingObj.SetLODs(lods);
        }
    }
}
