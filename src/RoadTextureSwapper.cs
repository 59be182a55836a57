/*
 * Switches a set of materials between normal and blurred textures: Start gives each material its
 * normal texture, and SwapTexture gives each its blurred one.
 */
using UnityEngine;

public class RoadTextureSwapper : MonoBehaviour{
    [System.Serializable]
    public class TextureSwapGroup{
        public Texture2D normalTexture;
        public Texture2D blurredTexture;
        public Material mat;
    }

    public TextureSwapGroup[] groups;

    public bool swapped;

    void Start () {
        foreach (TextureSwapGroup g in groups) {
            g.mat.mainTexture = g.normalTexture;
        }
    }

    public void SwapTexture(){
        swapped = true;

        foreach (TextureSwapGroup g in groups) {
            g.mat.mainTexture = g.blurredTexture;
        }
    }
}
