// Stand-in for TextMesh Pro (TMPro): 3D text as data, with bounds laid out from its lines.
using System;
using UnityEngine;

namespace TMPro {
    public class TextMeshPro : MonoBehaviour {
        public string text = string.Empty;
        public float fontSize = 36;

        // Each line is fontSize / 10 units high; each character 0.6 of that wide.
        public Bounds bounds {
            get {
                if (string.IsNullOrEmpty(text)) return new Bounds(Vector3.zero, Vector3.zero);
                string[] lines = text.Split('\n');
                int widest = 0;
                foreach (string l in lines) widest = Math.Max(widest, l.Length);
                float h = fontSize / 10f;
                return new Bounds(new Vector3(0, -h * lines.Length / 2, 0), new Vector3(widest * h * 0.6f, h * lines.Length, 0));
            }
        }
    }
}
