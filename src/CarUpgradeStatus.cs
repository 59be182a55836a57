/*
 * Per upgrade type, the stage fitted (UsedLevel) and the highest stage unlocked, stored as XML
 * attributes.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class CarUpgradeStatus {
    [XmlAttribute] public UpgradeType type;
    [XmlAttribute] public int UsedLevel;
    [XmlAttribute] public int UnlockedLevel;
}
