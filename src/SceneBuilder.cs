/*
 * Runs in edit mode and inherits selectedQualityNo. Per-quality entries hold a Quality value, LOD
 * distances, and chosen and excluded renderers. rootGo, instance and templates are static, so all
 * instances share them and Unity does not serialize them.
 */
using MIVEFEN.LightmapHelper;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class SceneBuilder : MultiQuality
{
    static GameObject[] rootGo;
    static SceneBuilder instance;

    [System.Serializable]
    public class GraphicSettings
    {
        public Quality quality;

        public float[] distancesForLod;

        public List<Renderer> qualityMeshes;

        public List<Renderer> excludedRenderers;
    }

    public GraphicSettings[] settings;

    public bool changeMat = false;
    public bool solid = false;

    public Vector3 offset;
    public List<GameObject> removeableElements = new List<GameObject>();

    public float y = 100;
    public float z = 2000;

    public static Dictionary<LightmapSetter, List<LightmapSetter>> templates = new Dictionary<LightmapSetter, List<LightmapSetter>>();
}
