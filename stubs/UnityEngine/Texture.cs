// Stand-in for Unity's Texture, Texture2D, RenderTexture and Cubemap (UnityEngine): textures as sizes, no GPU.

namespace UnityEngine {
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public Texture() { name = ""; }
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture {
        bool created;
        public int depth;

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public bool Create() => created = true;
        public bool IsCreated() => created;
        public void Release() { created = false; }
        public void DiscardContents() { }
    }

    public class Cubemap : Texture {
        public Cubemap(int width, TextureFormat format, bool mipChain) { this.width = height = width; }
    }
}
