// Stand-in for Unity's Material (UnityEngine): rendering as data (named properties and queue).
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
        // Shared with a field-by-field copy until either side writes; owner says whose they are.
        class Props {
            public Material owner;
            public Dictionary<string, object> values = new Dictionary<string, object>();
            public Props Copy(Material o) => new Props { owner = o, values = new Dictionary<string, object>(values) };
        }

        Props props;
        int queue = -1;
        public Shader shader;

        public Material(Shader shader) { props = new Props { owner = this }; this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { props = source.props.Copy(this); shader = source.shader; queue = source.queue; name = source.name; }

        Props Write() => props.owner == this ? props : props = props.Copy(this);
        T Get<T>(string n, T fallback) { object v; return n != null && props.values.TryGetValue(n, out v) && v is T t ? t : fallback; }
        void Set(string n, object v) { if (n != null) Write().values[n] = v; }

        public int renderQueue { get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; } set { queue = value; } }
        /// <summary>
        /// Any name set through a setter counts here even if the shader does not declare it, and
        /// SetTextureOffset adds one named n + "_Offset"; Unity's HasProperty asks only the
        /// material's shader.
        /// </summary>
        public bool HasProperty(string n) => n != null && (props.values.ContainsKey(n) || (shader != null && shader.Declares(n)));

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetFloat(string n, float v) => Set(n, v);
        public float GetFloat(string n) => Get(n, 0f);
        public void SetColor(string n, Color v) => Set(n, v);
        public Color GetColor(string n) => Get(n, n == "_Color" ? Color.white : Color.clear);
        public void SetMatrix(string n, Matrix4x4 v) => Set(n, v);
        public void SetTexture(string n, Texture v) => Set(n, new TexRef { tex = v });
        public Texture GetTexture(string n) => Get<TexRef>(n, null)?.tex;
        public void SetTextureOffset(string n, Vector2 v) => Set(n + "_Offset", v);
        public Vector2 GetTextureOffset(string n) => Get(n + "_Offset", Vector2.zero);

        // A texture property set to null still counts as set.
        class TexRef { public Texture tex; }
    }
}
