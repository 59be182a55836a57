using System;
using System.Xml.Serialization;

/// <summary>
/// A tier of the map: its race groups and the time margins (player time minus target time, in ms)
/// below which a race counts as easy, challenging or difficult.
/// </summary>
[Serializable]
public class RaceTier {
    [XmlAttribute] public int easyBelow;
    [XmlAttribute] public int challengingBelow;
    [XmlAttribute] public int difficultBelow;

    public InfluenceRaceGroup influenceRaceGroup = new InfluenceRaceGroup();
    public ZoneRaceGroup zoneRaceGroup = new ZoneRaceGroup();
    public BossRaceGroup bossRaceGroup = new BossRaceGroup();
    public DailyRaceGroup dailyRaceGroup = new DailyRaceGroup();
    public ModifiedRaceGroup modifiedGroup = new ModifiedRaceGroup();
    public LimitedRaceGroup limitedRaceGroup = new LimitedRaceGroup();
    public MasterRaceGroup masterRaceGroup = new MasterRaceGroup();

    public void Init(int tier) {
        influenceRaceGroup.Init(tier, RaceVariant.Influence);
        zoneRaceGroup.Init(tier, RaceVariant.Zone);
        bossRaceGroup.Init(tier, RaceVariant.Boss);
        dailyRaceGroup.Init(tier, RaceVariant.Daily);
        modifiedGroup.Init(tier, RaceVariant.Modified);
        limitedRaceGroup.Init(tier, RaceVariant.Limited);
        masterRaceGroup.Init(tier, RaceVariant.Master);
    }

    public RaceDifficulty GetDifficulty(int timeDifference) {
        if (timeDifference < easyBelow) {
            return RaceDifficulty.Easy;
        }
        if (timeDifference < challengingBelow) {
            return RaceDifficulty.Challenging;
        }
        return timeDifference < difficultBelow ? RaceDifficulty.Difficult : RaceDifficulty.Impossible;
    }
}
