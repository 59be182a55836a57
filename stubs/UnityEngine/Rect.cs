// Stand-in for Unity's Rect (UnityEngine): 2D rectangles.
namespace UnityEngine {
    public struct Rect {
        public float width, height;
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }

        public Vector2 size => new Vector2(width, height);
    }
}
