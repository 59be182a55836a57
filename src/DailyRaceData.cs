/*
 * A daily race: AI race data plus its day number, read as an attribute.
 */
using System.Xml.Serialization;

[System.Serializable]
public class DailyRaceData : AIRaceData {
    [XmlAttribute] public int day;
}
