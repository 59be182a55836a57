// Stand-in for Unity's Component and Behaviour (UnityEngine): a part attached to a GameObject.
using System;

namespace UnityEngine {
    public class Component : Object {
        GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        internal void Attach(GameObject g) { go = g; g.components.Add(this); }
        internal virtual void AttachClone(GameObject g) => Attach(g);
        internal void DestroyComponent() {
            if (this is Transform) return;
            if (this is MonoBehaviour mb) mb.Teardown();
            go.components.Remove(this);
            destroyed = true;
        }

        public bool CompareTag(string tag) => go.CompareTag(tag);
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component {
        bool on = true;
        public bool enabled {
            get => on;
            set { if (on == value) return; on = value; EnabledChanged(); }
        }
        public bool isActiveAndEnabled => on && gameObject != null && gameObject.activeInHierarchy;
        internal virtual void EnabledChanged() { }
    }
}
