// Stand-in for Unity's Resources and TextAsset (UnityEngine): registered prefabs, else text files under Assets/**/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public static class Resources {
        static readonly string[] extensions = { ".xml", ".txt", ".json", ".bytes" };
        static readonly Dictionary<string, TextAsset> loaded = new Dictionary<string, TextAsset>();
        static string[] folders;
        static string foldersRoot;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance) {
            if (EngineHost.prefabs.TryGetValue(path, out var p) && p) {
                if (systemTypeInstance.IsInstanceOfType(p)) return p;
                if (p is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                return null;
            }
            // Only text assets are found outside the host's registered prefabs, and only as .xml,
            // .txt, .json or .bytes files; Unity's Resources.Load also loads textures, audio and
            // other asset types.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            if (loaded.TryGetValue(path, out var cached)) return cached;
            if (folders == null || foldersRoot != Application.dataPath) {
                foldersRoot = Application.dataPath;
                folders = Directory.Exists(foldersRoot) ? Directory.GetDirectories(foldersRoot, "Resources", SearchOption.AllDirectories) : new string[0];
            }
            foreach (var folder in folders)
                foreach (var ext in extensions) {
                    var file = Path.Combine(folder, path + ext);
                    if (!File.Exists(file)) continue;
                    return loaded[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload) {
            foreach (var key in loaded.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) loaded.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets() {
            loaded.Clear();
            return new AsyncOperation { isDone = true };
        }
    }

    public class TextAsset : Object {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
