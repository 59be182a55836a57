/*
 * A race rival's name, car setup and engine percentage, read from XML; the multiplayer profile is
 * set while the game runs and is left out of XML.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class Opponent {
    [XmlAttribute] public string name;
    public CarParams carParams;
    [XmlAttribute] public int baseEngineMultPercent;
    [XmlIgnore] public GameServicesUserProfile mpProfile;

    public string Name { get { return name; } }

    public int GetCarTier() {
        return CarManager.Instance.GetCar(carParams.id).tier;
    }

    public Opponent Clone() {
        // MemberwiseClone shares references, so the car parameters are cloned separately while the
        // profile stays shared.
        Opponent clone = (Opponent)MemberwiseClone();
        clone.carParams = carParams.Clone();
        return clone;
    }
}
