// Stand-in for Unity's Shader (UnityEngine): named shared shaders, global properties and keywords as data.
using System.Collections.Generic;

namespace UnityEngine {
    public class Shader : Object {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        static readonly HashSet<string> keywords = new HashSet<string>();
        readonly HashSet<string> declared = new HashSet<string>();

        public int renderQueue = 2000;
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static Shader Find(string name) {
            Shader s = null;
            // Any non-empty name gets a shader, created on first use; Unity's Shader.Find returns
            // null for a name it doesn't know.
            if (!string.IsNullOrEmpty(name) && !shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        // Host side: properties the shader declares; every material using it reports them through HasProperty.
        public void DeclareProperties(params string[] names) { declared.UnionWith(names); }
        internal bool Declares(string n) => declared.Contains(n);

        static T Get<T>(string n, T fallback) { object v; return n != null && globals.TryGetValue(n, out v) && v is T t ? t : fallback; }
        static void Put(string n, object v) { if (n != null) globals[n] = v; }
        public static void SetGlobalColor(string n, Color v) => Put(n, (Vector4)v);
        public static void SetGlobalVector(string n, Vector4 v) => Put(n, v);
        public static Vector4 GetGlobalVector(string n) => Get(n, Vector4.zero);
        public static void SetGlobalTexture(string n, Texture v) => Put(n, v);

        public static void EnableKeyword(string k) { keywords.Add(k); }
        public static void DisableKeyword(string k) { keywords.Remove(k); }

        static Shader() { EngineHost.ResetHook += () => { globals.Clear(); keywords.Clear(); globalMaximumLOD = int.MaxValue; }; }
    }
}
