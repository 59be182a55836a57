// Stand-in for Unity's Gizmos (UnityEngine): editor drawing state; a host with no screen draws nothing.
namespace UnityEngine {
    public static class Gizmos {
        public static Color color = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
