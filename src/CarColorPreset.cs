/*
 * A car paint preset read from XML hex attributes, parsed anew into colours on each read.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class CarColorPreset {
    [XmlAttribute("body")] public string bodyHex;
    [XmlAttribute("spec")] public string specHex;

    [XmlIgnore] public Color bodyColor { get { return CarManager.ParseColor(bodyHex); } }
    [XmlIgnore] public Color specColor { get { return CarManager.ParseColor(specHex); } }
}
