// Stand-in for Unity's GameObject (UnityEngine): state only, no rendering; activation drives the life cycle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool inWorld = true, dontDestroy;
        public bool activeSelf { get; internal set; } = true;
        /// <summary>
        /// Any int is accepted here, while Unity only allows layers 0 to 31; Physics.Raycast shifts
        /// 1 left by this value, and C# keeps only the low five bits of the shift count, so layer
        /// 32 acts as layer 0.
        /// </summary>
        public int layer;
        public bool isStatic;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            EngineHost.world.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name) {
            foreach (var t in components) AddComponent(t);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => !destroyed && inWorld && activeInHierarchy;

        public void SetActive(bool value) {
            if (activeSelf == value) return;
            bool was = Live;
            activeSelf = value;
            if (Live != was) Propagate(!was);
        }

        internal void Propagate(bool on) {
            foreach (var c in components.ToArray()) {
                if (Live != on) return;
                if (c is MonoBehaviour mb && !mb.destroyed) mb.SetLive(on);
            }
            foreach (var ch in transform.children.ToArray())
                if (ch.gameObject.activeSelf && !ch.destroyed) ch.gameObject.Propagate(on);
        }

        internal void DestroyTree() {
            if (destroyed) return;
            foreach (var c in components.ToArray()) if (c is MonoBehaviour mb) mb.Teardown();
            foreach (var ch in transform.children.ToArray()) ch.gameObject.DestroyTree();
            transform.Detach();
            destroyed = true;
            foreach (var c in components) c.destroyed = true;
        }

        internal void SetInWorld(bool value) {
            inWorld = value;
            if (value) EngineHost.world.Add(this); else EngineHost.world.Remove(this);
            foreach (var ch in transform.children) ch.gameObject.SetInWorld(value);
        }

        /// <summary>
        /// Any string matches or mismatches here, while Unity reports an error for a tag that is
        /// not defined in its tag list.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            if (c is MonoBehaviour mb && Live) mb.SetLive(true);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component[] GetComponents(Type type) => Collect(type, false, 0).ToArray();
        public T[] GetComponents<T>() => Collect(typeof(T), false, 0).Cast<T>().ToArray();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Collect(type, includeInactive, 1).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect(type, includeInactive, 1).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect(typeof(T), includeInactive, 1).Cast<T>().ToArray();
        public Component GetComponentInParent(Type type, bool includeInactive = false) => Collect(type, includeInactive, -1).FirstOrDefault();
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        // dir 0: this object only, 1: depth-first through children, -1: up through parents.
        IEnumerable<Component> Collect(Type type, bool includeInactive, int dir) {
            if (dir == 0 || includeInactive || activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            if (dir > 0) {
                foreach (var ch in transform.children.ToArray())
                    foreach (var c in ch.gameObject.Collect(type, includeInactive, 1)) yield return c;
            } else if (dir < 0 && transform.parent != null) {
                foreach (var c in transform.parent.gameObject.Collect(type, includeInactive, -1)) yield return c;
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        // As in Unity, an inactive object receives no message.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            bool received = false;
            if (Live) foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= mb.Send(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static IEnumerable<GameObject> Active => EngineHost.world.ToArray().Where(g => g.Live);
        /// <summary>
        /// A name holding '/' is compared whole here, while Unity treats it as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Active.FirstOrDefault(g => g.name == name);
    }
}
