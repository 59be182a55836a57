using System.Xml.Serialization;

/// <summary>
/// A street race at one rank; each time it is raced the opponent is a fresh copy.
/// </summary>
[System.Serializable]
public class ZoneRaceData : AIRaceData {
    public enum Rank {
        Rookie,
        Amateur,
        Pro
    }

    [XmlAttribute("minus")] public int targetTimeModMinus;
    [XmlAttribute("plus")] public int targetTimeModPlus;

    public override Opponent GetOpponent() {
        Opponent fitted = base.GetOpponent();
        return fitted != null ? fitted.Clone() : null;
    }
}
