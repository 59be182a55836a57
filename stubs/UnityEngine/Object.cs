// Stand-in for Unity's Object (UnityEngine): identity, destroyed == null, Instantiate (deep copy with remapping), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string value) => objName = value;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original, Transform parent = null, bool instantiateInWorldSpace = false) where T : Object => (T)Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object => (T)Clone(original, parent, false, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) {
                var ctor = original.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { original.GetType() }, null);
                // Objects that are neither GameObjects nor components and have no copy constructor
                // are copied field by field here, so a list or other reference held in a field
                // stays shared with the original, whereas Unity gives the clone its own copy of
                // the serialized data.
                var copy = ctor != null ? (Object)ctor.Invoke(new object[] { original }) : original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map, true);
            var t = root.transform;
            if (parent != null) t.SetParent(parent, worldStays);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            if (root.activeInHierarchy && root.inWorld) root.Propagate(true);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
            var go = new GameObject(src.name);
            map[src] = go;
            go.activeSelf = src.activeSelf; go.layer = src.layer; go.tag = src.tag; go.isStatic = src.isStatic;
            var st = src.transform;
            var t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (var c in src.components) {
                if (c is Transform) continue;
                // Every field is copied, including private fields without SerializeField, which a
                // Unity clone would leave at their initial values.
                var copy = (Component)c.ShallowCopy();
                copy.AttachClone(go);
                map[c] = copy;
            }
            foreach (Transform child in st) CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        internal Object ShallowCopy() {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, ++nextId);
            copy.destroyed = false;
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type) {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsCoreType(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list.ToArray();
        }
        static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        static bool RemapFields(object target, Dictionary<object, object> map, bool top) {
            bool changed = false;
            foreach (var f in Fields(target.GetType())) {
                var v = f.GetValue(target);
                var nv = CopyValue(v, map, top);
                if (ReferenceEquals(v, nv)) continue;
                f.SetValue(target, nv);
                changed = true;
            }
            return changed;
        }

        // Copies a value only when something inside it points into the copied tree (containers of a component: always).
        static object CopyValue(object v, Dictionary<object, object> map, bool top) {
            if (v == null || v is string || v is Delegate) return v;
            if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum) return v;
            if (!type.IsValueType && map.TryGetValue(v, out var seen)) return seen;
            if (v is Array && type.GetElementType().IsPrimitive) return top ? ((Array)v).Clone() : v;
            if (v is Array || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                var list = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(type, v);
                bool changed = top;
                map[v] = list;
                for (int i = 0; i < list.Count; i++) {
                    var e = list[i];
                    var ne = CopyValue(e, map, false);
                    if (!ReferenceEquals(e, ne)) { list[i] = ne; changed = true; }
                }
                if (!changed) map.Remove(v);
                return changed ? list : v;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return v;
            if (type.IsValueType) {
                if (Fields(type).All(x => x.FieldType.IsPrimitive || x.FieldType.IsEnum)) return v;
                var box = RuntimeCopy(v);
                return RemapFields(box, map, false) ? box : v;
            }
            if ((type.Attributes & TypeAttributes.Serializable) == 0) return v;
            var copy = RuntimeCopy(v);
            map[v] = copy;
            if (RemapFields(copy, map, false)) return copy;
            // A serializable object that holds no reference into the copied tree is handed back as
            // is, so the clone shares it with the original, whereas Unity's serialization gives
            // the clone its own instance.
            map.Remove(v);
            return v;
        }
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object RuntimeCopy(object v) => memberwiseClone.Invoke(v, null);

        public static void Destroy(Object obj, float t = 0) {
            if (!IsNull(obj)) EngineHost.pendingDestroys.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => (T[])FindObjectsOfType(typeof(T), includeInactive);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false) {
            var found = new List<object>();
            foreach (var go in EngineHost.world.ToList()) {
                if (go.destroyed || !includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components.Where(type.IsInstanceOfType));
            }
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }
}
