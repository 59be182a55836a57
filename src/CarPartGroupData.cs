/*
 * A part group's id and path, both read as XML attributes.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class CarPartGroupData {
    [XmlAttribute] public string id;
    [XmlAttribute] public string path;
}
