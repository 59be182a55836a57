using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One race of a group as the game data lists it; Tier, Variant and the group size come from the
/// group that holds it.
/// </summary>
[Serializable]
public class RaceData {
    [XmlAttribute("name")] public string nameId;
    [XmlAttribute("desc")] public string descriptionId;
    [XmlAttribute("fuel")] public int fuelCost = 1;
    [XmlAttribute("time")] public int targetTime;
    [XmlAttribute("dist")] public RaceDistance distance;
    [XmlAttribute("rating")] public int difficultyRating;
    [XmlElement("reward")] public Reward winReward = new Reward();
    public Opponent opponent;

    [XmlIgnore] public int Tier { get; private set; }
    [XmlIgnore] public RaceVariant Variant { get; private set; }
    [XmlIgnore] public int Index { get; private set; }
    private int groupSize;

    public string NameId { get { return nameId; } }
    public string DescriptionId { get { return descriptionId; } }
    public int DifficultyRating { get { return difficultyRating; } }

    public float Progress {
        get { return groupSize == 0 ? 0 : Mathf.Min(RaceManager.GetStep(Tier, Variant), groupSize) / (float)groupSize; }
    }

    public void SetGroup(int tier, RaceVariant variant, int index, int size) {
        Tier = tier;
        Variant = variant;
        Index = index;
        groupSize = size;
    }

    /// <summary>
    /// An opponent without an engine multiplier gets the one that makes its time match targetTime.
    /// </summary>
    public virtual Opponent GetOpponent() {
        if (opponent != null && opponent.baseEngineMultPercent == 0) {
            GameSimulator simulator = new GameSimulator();
            simulator.Setup(opponent.carParams.Clone(), distance, DifficultyRating);
            opponent.baseEngineMultPercent = simulator.FindBestEngineMult(targetTime);
        }
        return opponent;
    }

    public RaceData Clone() {
        RaceData clone = (RaceData)MemberwiseClone();
        if (opponent != null) {
            clone.opponent = opponent.Clone();
        }
        return clone;
    }
}
