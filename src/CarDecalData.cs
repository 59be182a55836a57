/*
 * One decal a car may carry, named by decal id.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class CarDecalData {
    [XmlAttribute] public string decalId;
}
