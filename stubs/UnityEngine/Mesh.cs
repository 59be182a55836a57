// Stand-in for Unity's Mesh and MeshFilter (UnityEngine): geometry as data.
namespace UnityEngine {
    public class Mesh : Object {
        public Bounds bounds;
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh;
    }
}
