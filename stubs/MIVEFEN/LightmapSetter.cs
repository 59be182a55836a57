// Stand-in for the MIVEFEN.LightmapHelper plug-in's LightmapSetter: the component that marks a renderer's baked lightmap in a built scene.
using UnityEngine;

namespace MIVEFEN.LightmapHelper {
    public class LightmapSetter : MonoBehaviour {
    }
}
