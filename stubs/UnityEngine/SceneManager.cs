// Stand-in for Unity's UnityEngine.SceneManagement: scenes are layouts registered with EngineHost.RegisterScene.
using System;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        internal string sceneName;
        public string name => sceneName ?? "";
    }

    public static class SceneManager {
        static string active = "";
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { sceneName = active };
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            if (!EngineHost.scenes.ContainsKey(sceneName)) { Missing(sceneName); return null; }
            var op = new AsyncOperation();
            // Only one load is held as pending, so a second call before the host runs it replaces
            // the first; Unity queues every requested asynchronous load.
            EngineHost.pendingLoad = (sceneName, mode, op);
            return op;
        }

        static void Missing(string sceneName) =>
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered with EngineHost.RegisterScene");

        internal static void LoadNow(string sceneName, LoadSceneMode mode) {
            if (!EngineHost.scenes.TryGetValue(sceneName, out var build)) { Missing(sceneName); return; }
            if (mode == LoadSceneMode.Single) {
                foreach (var go in EngineHost.world.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) go.DestroyTree();
                EngineHost.world.RemoveAll(g => g.destroyed);
                active = sceneName;
            }
            build();
            sceneLoaded?.Invoke(new Scene { sceneName = sceneName }, mode);
        }

        internal static void Reset() {
            active = "";
            sceneLoaded = null;
        }
    }
}
