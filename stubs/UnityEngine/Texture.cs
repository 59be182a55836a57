// Stand-in for Unity's Texture, Texture2D, RenderTexture and Cubemap (UnityEngine): textures as sizes, no GPU.
namespace UnityEngine {
    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public Texture() { name = ""; }
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public bool Create() => true;
        public void Release() { }
        public void DiscardContents() { }
    }

    public class Cubemap : Texture { }
}
