// Stand-in for Unity's Mesh and MeshFilter (UnityEngine): geometry as data.
namespace UnityEngine {
    public class Mesh : Object {
        Vector3[] verts = new Vector3[0];
        public Bounds bounds;

        public Mesh() { name = ""; }

        // Setting the vertices refits the bounds, as in Unity.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }

        public void RecalculateBounds() {
            bounds = new Bounds(verts.Length > 0 ? verts[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in verts) bounds.Encapsulate(v);
        }
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }
}
