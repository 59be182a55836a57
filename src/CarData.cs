/*
 * One car of the database, read from XML attributes and child lists, each of which starts empty.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class CarData {
    [XmlAttribute] public string id;
    [XmlAttribute] public string modelId;
    [XmlAttribute] public int tier;
    [XmlAttribute] public string displayName;
    [XmlAttribute] public int ratingBase;
    [XmlAttribute] public int price;
    [XmlArrayItem("decal")] public CarDecalData[] decals = new CarDecalData[0];
    [XmlArrayItem("preset")] public CarColorPreset[] colors = new CarColorPreset[0];
    [XmlArrayItem("group")] public CarPartGroupData[] partGroups = new CarPartGroupData[0];

    public bool HasPartGroups() {
        return partGroups.Length > 0;
    }

    public string GetDefaultPartGroupId() {
        // The first part group is the default; the result is null when the car has none.
        return HasPartGroups() ? partGroups[0].id : null;
    }
}
