// Stand-in for the MIVEFEN.Localization plug-in: texts from the translation XML sheets under Resources/Translations, and labels that show them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TMPro;
using UnityEngine;

namespace MIVEFEN.Localization {
    public static class LocalizationManager {
        public const string SheetFolder = "Translations";
        static Dictionary<string, string> texts;
        static string loadedStamp;

        // An id no sheet holds gives an empty string.
        public static string GetText(string id) {
            Load();
            string text;
            return id != null && texts.TryGetValue(id, out text) ? text : string.Empty;
        }

        // The text for id with {0}, {1}... filled from args; an id without text shows the id itself.
        public static string Format(string id, string[] args) {
            string text = GetText(id);
            if (string.IsNullOrEmpty(text)) text = id ?? string.Empty;
            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }

        // Sheets are read again whenever a sheet file was added or rewritten.
        static void Load() {
            string dir = Path.Combine(Application.dataPath, "Res/Content/Resources", SheetFolder);
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
            string stamp = string.Join("|", files.Select(f => f + File.GetLastWriteTimeUtc(f).Ticks));
            if (texts != null && stamp == loadedStamp) return;
            texts = new Dictionary<string, string>();
            loadedStamp = stamp;
            foreach (string file in files) {
                TextAsset asset = Resources.Load(SheetFolder + "/" + Path.GetFileNameWithoutExtension(file)) as TextAsset;
                if (asset == null) continue;
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(asset.text);
                Resources.UnloadAsset(asset);
                foreach (XmlNode node in doc.GetElementsByTagName("strings")[0].ChildNodes) {
                    XmlElement e = node as XmlElement;
                    if (e != null && !texts.ContainsKey(e.Name)) texts.Add(e.Name, e.GetAttribute("tl").Replace("\\n", "\n"));
                }
            }
        }
    }

    public class TMProFontLabel : TextMeshPro {
        internal bool textSet;

        public void SetLabelText(string labelText) {
            text = labelText;
            textSet = true;
        }
    }

    public class TMProLocalizedLabel : TMProFontLabel {
        public string localizationId;

        void Start() {
            if (!textSet && !string.IsNullOrEmpty(localizationId)) Refresh(localizationId);
        }

        public void Refresh(string id, params string[] args) {
            localizationId = id;
            SetLabelText(LocalizationManager.Format(id, args));
        }
    }

    public class TMLocalizedLabel : MonoBehaviour {
        public string localizationId;
        bool textSet;

        TextMesh Mesh {
            get {
                TextMesh m = GetComponent<TextMesh>();
                return m != null ? m : gameObject.AddComponent<TextMesh>();
            }
        }
        public string text => Mesh.text;

        void Start() {
            if (!textSet && !string.IsNullOrEmpty(localizationId)) Refresh(localizationId);
        }

        public void Refresh(string id, params string[] args) {
            localizationId = id;
            SetLabelText(LocalizationManager.Format(id, args));
        }

        public void SetLabelText(string labelText) {
            Mesh.text = labelText;
            textSet = true;
        }
    }
}
