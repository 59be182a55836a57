// Stand-in for the Unity player loop (UnityEngine): the host steps frames, registers prefabs and scenes, feeds input, pauses and quits (writing PlayerPrefs, as Unity does), resets the world.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class EngineHost {
        internal class InvokeEntry { public MonoBehaviour target; public string method; public float time, rate; }

        internal static readonly List<GameObject> world = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static (string name, LoadSceneMode mode, AsyncOperation op)? pendingLoad;

        // Runs at the end of Reset so other stand-ins can clear their state.
        public static event Action ResetHook;
        public static readonly List<string> OpenedURLs = new List<string>();
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // The device's memory in MB, as SystemInfo.systemMemorySize reports it.
        public static int SystemMemorySize = 4096;

        public static void Step(float deltaTime) {
            Time.Advance(deltaTime);
            if (pendingLoad.HasValue) {
                var (name, mode, op) = pendingLoad.Value;
                pendingLoad = null;
                SceneManager.LoadNow(name, mode);
                op.isDone = true;
            }
            Input.BeginFrame();
            RunStarts();
            RunInvokes();
            Physics.SendTriggerEnters();
            // Step never calls FixedUpdate, which Unity runs on its fixed time step ahead of
            // Update.
            foreach (var mb in Live()) if (mb.started && mb.enabled && mb.gameObject.Live) mb.Call("Update");
            RunCoroutines();
            foreach (var mb in Live()) if (mb.started && mb.enabled && mb.gameObject.Live) mb.Call("LateUpdate");
            var due = pendingDestroys.Where(p => p.time <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due) Object.DestroyImmediate(p.obj);
            world.RemoveAll(g => g.destroyed);
        }

        static List<MonoBehaviour> Live() {
            var list = new List<MonoBehaviour>();
            foreach (var go in world.ToArray())
                if (go.Live) foreach (var c in go.components) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        static void RunStarts() {
            for (int pass = 0; pass < 10; pass++) {
                var pending = Live().Where(mb => !mb.started && mb.enabled).ToList();
                if (pending.Count == 0) return;
                foreach (var mb in pending) {
                    if (mb.started || mb.destroyed || !mb.enabled || !mb.gameObject.Live) continue;
                    mb.started = true;
                    mb.Call("Start");
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time, rate = rate });

        static void RunInvokes() {
            foreach (var i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList()) {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.time += i.rate; else invokes.Remove(i);
                if (i.target.HasMethod(i.method)) i.target.Call(i.method);
                else Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        static void RunCoroutines() {
            foreach (var co in coroutines.ToArray()) {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.Live) co.Stop();
                else if (co.Ready()) co.Next();
            }
        }

        public static void RegisterPrefab(string path, Object prefab) {
            if (prefab is GameObject go) {
                go.transform.SetParent(null, false);
                go.SetInWorld(false);
                go.SetActive(true);
            }
            prefabs[path] = prefab;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void SetPointer(Vector2 screenPosition, bool down) => Input.SetPointer(screenPosition, down);
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        public static void Pause(bool paused) {
            foreach (var mb in Live()) mb.Call("OnApplicationFocus", !paused);
            foreach (var mb in Live()) mb.Call("OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        public static void Quit() {
            // Objects stay alive after this, whereas a quitting Unity player goes on to disable
            // and destroy every object, calling OnDisable and OnDestroy.
            foreach (var mb in Live()) mb.Call("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Reset() {
            foreach (var go in world.ToArray()) if (!go.destroyed && go.transform.parent == null) go.DestroyTree();
            world.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            pendingLoad = null;
            OpenedURLs.Clear();
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SystemMemorySize = 4096;
            Time.Reset();
            Physics.Reset();
            Input.Reset();
            PlayerPrefs.Clear();
            Resources.UnloadUnusedAssets();
            SceneManager.Reset();
            Application.Reset();
            Screen.Reset();
            ResetHook?.Invoke();
        }
    }
}
