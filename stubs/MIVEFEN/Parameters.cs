// Stand-in for the MIVEFEN.ProjectPluginParameters plug-in: project parameters from a JSON object file (Resources/Parameters.json by default).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MIVEFEN.ProjectPluginParameters {
    public class ParameterManager {
        // A Resources path, or a file path on disk; changing it makes Instance read the new source.
        public const string DefaultSource = "Parameters";
        public static string Source = DefaultSource;
        static ParameterManager instance;

        static ParameterManager() {
            EngineHost.ResetHook += () => Source = DefaultSource;
        }

        readonly string source;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static ParameterManager Instance {
            get {
                if (instance == null || instance.source != Source) instance = new ParameterManager(Source);
                return instance;
            }
        }

        ParameterManager(string source) {
            this.source = source;
            string json = File.Exists(source) ? File.ReadAllText(source) : (Resources.Load(source) as TextAsset)?.text;
            if (string.IsNullOrEmpty(json)) return;
            var data = global::LitJson.JsonMapper.ToObject(json);
            foreach (string key in data.Keys) values[key] = data[key]?.ToString();
        }

        public bool Has(string key) => values.ContainsKey(key);

        public string Get(string key) {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public bool GetBool(string key) {
            string value = Get(key);
            bool b;
            return value == "1" || (bool.TryParse(value, out b) && b);
        }
    }
}
