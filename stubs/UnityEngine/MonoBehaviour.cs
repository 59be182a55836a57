// Stand-in for Unity's MonoBehaviour (UnityEngine): life cycle messages, coroutines and Invoke, driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, onEnableSent;
        internal List<Coroutine> routines = new List<Coroutine>();

        internal override void AttachClone(GameObject g) {
            awoken = started = onEnableSent = false;
            routines = new List<Coroutine>();
            base.AttachClone(g);
        }

        internal void SetLive(bool on) {
            if (on) {
                if (!awoken) { awoken = true; Call("Awake"); }
                if (enabled && !onEnableSent && !destroyed && gameObject.Live) { onEnableSent = true; Call("OnEnable"); }
            } else {
                if (onEnableSent) { onEnableSent = false; Call("OnDisable"); }
                StopAllCoroutines();
            }
        }

        internal override void EnabledChanged() {
            if (!awoken || destroyed || !gameObject.Live) return;
            if (enabled && !onEnableSent) { onEnableSent = true; Call("OnEnable"); }
            else if (!enabled && onEnableSent) { onEnableSent = false; Call("OnDisable"); }
        }

        internal void Teardown() {
            if (destroyed) return;
            if (onEnableSent) { onEnableSent = false; Call("OnDisable"); }
            StopAllCoroutines();
            CancelInvoke();
            if (awoken) Call("OnDestroy");
            destroyed = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args) {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[key] = m;
        }

        internal bool HasMethod(string name) => FindMethod(GetType(), name, 0) != null;

        internal object Call(string name, params object[] args) {
            var m = FindMethod(GetType(), name, args.Length);
            return m == null ? null : Run(m, args);
        }

        object Run(MethodInfo m, object[] args) {
            try {
                var r = m.Invoke(this, args);
                if (r is IEnumerator e && m.Name == "Start" && gameObject.Live) StartCoroutine(e);
                return r;
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal bool Send(string name, object value) {
            var m = FindMethod(GetType(), name, 1);
            var p = m?.GetParameters()[0].ParameterType;
            if (p != null && (value == null ? !p.IsValueType : p.IsInstanceOfType(value))) { Run(m, new[] { value }); return true; }
            m = FindMethod(GetType(), name, 0);
            if (m != null) Run(m, new object[0]);
            return m != null;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) {
            var r = value == null ? Call(methodName) : Call(methodName, value);
            return r is IEnumerator e ? StartCoroutine(e, methodName) : null;
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName) {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.Live) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            routines.Add(co);
            EngineHost.coroutines.Add(co);
            co.Next();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in routines.ToArray()) if (c.routine == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in routines.ToArray()) if (c.methodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.target, this));
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName);
        public bool IsInvoking() => EngineHost.invokes.Any(i => ReferenceEquals(i.target, this));
        public bool IsInvoking(string methodName) => EngineHost.invokes.Any(i => ReferenceEquals(i.target, this) && i.method == methodName);

    }
}
