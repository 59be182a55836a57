// Stand-in for Unity's Collider, BoxCollider, RaycastHit and Physics (UnityEngine): boxes hit by rays, trigger entries on first overlap, no simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;

        protected virtual Bounds LocalBounds() => new Bounds();
        public Bounds bounds => LocalBounds().Transformed(transform.localToWorldMatrix);

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
            float d = 0;
            // A ray that starts inside the box hits it at distance 0, whereas Unity's raycasts do
            // not detect a collider that contains the ray's origin; Physics.Raycast takes this hit
            // too, so an enclosing box wins as the nearest.
            bool ok = enabled && gameObject.activeInHierarchy && bounds.IntersectRay(ray, out d) && d <= maxDistance;
            hit = ok ? new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) } : new RaycastHit();
            return ok;
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override Bounds LocalBounds() => new Bounds(center, size);
    }

    public struct RaycastHit {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics {
        public const int DefaultRaycastLayers = -5;
        static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        // Each frame before Update: a trigger and a collider whose bounds begin to overlap both get OnTriggerEnter with the other.
        internal static void SendTriggerEnters() {
            var now = new HashSet<(Collider, Collider)>();
            Collider[] all = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            // Unlike Unity, no Rigidbody is needed for a pair; two triggers never pair here, and
            // only OnTriggerEnter is sent, never OnTriggerStay or OnTriggerExit.
            foreach (Collider t in all.Where(c => c.isTrigger))
                foreach (Collider c in all)
                    if (!c.isTrigger && t.bounds.Intersects(c.bounds)) now.Add((t, c));
            foreach (var (t, c) in now.Where(p => !overlapping.Contains(p)).ToList()) {
                t.gameObject.SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
                c.gameObject.SendMessage("OnTriggerEnter", t, SendMessageOptions.DontRequireReceiver);
            }
            overlapping = now;
        }

        internal static void Reset() => overlapping.Clear();

        // The nearest enabled collider on the layer mask that the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            RaycastHit h;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, maxDistance) && h.distance < hit.distance) hit = h;
            return hit.collider != null;
        }
    }
}
