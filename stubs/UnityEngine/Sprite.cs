// Stand-in for Unity's Sprite and SpriteRenderer (UnityEngine): sprites as data.
namespace UnityEngine {
    public class Sprite : Object {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public Bounds bounds {
            get {
                Vector2 c = (rect.size * 0.5f - pivot) / pixelsPerUnit, s = rect.size / pixelsPerUnit;
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(s.x, s.y, 0));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;

        protected override Bounds LocalBounds() => sprite != null ? sprite.bounds : base.LocalBounds();
    }
}
