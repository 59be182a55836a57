// Stand-in for Unity's Transform (UnityEngine): hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable {
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position {
            get => par == null ? lp : par.TransformPoint(lp);
            set => localPosition = par == null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => par == null ? lr : par.rotation * lr;
            set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        /// <summary>
        /// Multiplies per axis and ignores rotation, so under rotated, non-uniformly scaled parents
        /// it can differ from Unity's lossyScale, which is taken from the world rotation-and-scale
        /// matrix.
        /// </summary>
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Matrix4x4 localToWorldMatrix {
            get { var m = Matrix4x4.TRS(lp, lr, ls); return par == null ? m : par.localToWorldMatrix * m; }
        }

        public Vector3 TransformPoint(Vector3 p) {
            p = lr * Vector3.Scale(ls, p) + lp;
            return par == null ? p : par.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            if (par != null) p = par.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(lr) * (p - lp), ls);
        }
        static Vector3 Unscale(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = lr * q; else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root => par == null ? this : par.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public bool IsChildOf(Transform p) {
            for (var t = this; t != null; t = t.par) if (ReferenceEquals(t, p)) return true;
            return false;
        }
        public Transform Find(string n) {
            var t = this;
            foreach (var part in n.Split('/')) {
                t = t.children.Find(c => !c.destroyed && c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            if ((object)p != null && p.destroyed) p = null;
            if (ReferenceEquals(p, par) || p != null && p.IsChildOf(this)) return;
            var wp = position; var wr = rotation; var wl = lossyScale;
            var go = gameObject;
            bool was = go.Live;
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
            if (p != null && p.gameObject.inWorld != go.inWorld) go.SetInWorld(p.gameObject.inWorld);
            if (worldPositionStays) { position = wp; rotation = wr; localScale = p == null ? wl : Unscale(wl, p.lossyScale); }
            if (go.Live != was) go.Propagate(!was);
        }
        internal void Detach() { par?.children.Remove(this); par = null; }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
    }
}
