/*
 * A decal's id and texture path; GetTexture loads the texture from Resources and gives null when
 * no path is set.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class DecalData {
    [XmlAttribute] public string id;
    [XmlAttribute] public string texture;

    public Texture2D GetTexture() {
        if (string.IsNullOrEmpty(texture))
            return null;
        return Resources.Load<Texture2D>(texture);
    }
}
