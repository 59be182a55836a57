/*
 * An AI race with a car rating cap, read from XML; MenuControl.GoRace checks the car against it.
 */
using System.Xml.Serialization;

[System.Serializable]
public class ModifiedRaceData : AIRaceData {
    [XmlAttribute] public int maxRating;
}
