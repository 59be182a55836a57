// Stand-in for Unity's Camera (UnityEngine): view settings and projections as data; Render only counts.
namespace UnityEngine {
    public class Camera : Behaviour {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;
        public int renderCount { get; private set; }

        public void Render() {
            renderCount++;
            if (targetTexture != null) targetTexture.Create();
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        // Half the view's size at a distance (perspective) or in world units (orthographic).
        Vector2 Half(float dist) {
            float h = orthographic ? orthographicSize : Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad) * dist;
            return new Vector2(h * aspect, h);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) {
            Vector2 h = Half(s.z);
            Vector3 local = new Vector3((s.x / pixelWidth * 2 - 1) * h.x, (s.y / pixelHeight * 2 - 1) * h.y, s.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 s) {
            // A perspective ray here starts at the camera's position, while Unity starts it on the
            // near clip plane; the direction is the same, so hit distances come out longer by the
            // stretch up to that plane.
            Vector3 p = ScreenToWorldPoint(new Vector3(s.x, s.y, orthographic ? nearClipPlane : 1f));
            return orthographic ? new Ray(p, transform.rotation * Vector3.forward) : new Ray(transform.position, p - transform.position);
        }
    }
}
