using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A car as it races: its id, looks, and the stage of each fitted upgrade (indexed by UpgradeType),
/// with the numbers these give over the car's base performance.
/// </summary>
public class CarParams {
    public string id;
    public int colorId;
    public string decalId;
    public string partGroupId;
    public int[] upgrades = new int[7];

    int simTime;
    int[] simUpgrades;
    static readonly Dictionary<string, int> stockTimes = new Dictionary<string, int>();

    public CarParams() { }

    public CarParams(string id, int[] upgrades) {
        this.id = id;
        this.upgrades = upgrades;
    }

    [XmlIgnore]
    public CarPerformance.Model Base { get { return CarPerformance.Instance.Get(id); } }

    int Percent(UpgradeType type) {
        int stage = (int)type < upgrades.Length ? upgrades[(int)type] : 0;
        return stage * CarPerformance.Instance.upgradePercents[(int)type];
    }

    static FInt Upgraded(double value, int percent) { return FInt.Create(value) * (100 + percent) / 100; }

    public FInt Torque { get { return Upgraded(Base.torque, Percent(UpgradeType.Intake) + Percent(UpgradeType.Engine) + Percent(UpgradeType.Turbo)); } }

    public FInt Mass { get { return Upgraded(Base.mass, Percent(UpgradeType.Body)); } }

    public FInt Grip { get { return Upgraded(Base.grip, Percent(UpgradeType.Tires)); } }

    public FInt NitroTime { get { return Base.nitroTime > 0 ? Upgraded(Base.nitroTime, Percent(UpgradeType.Nitro)) : FInt.ZeroF; } }

    public FInt ShiftFactor { get { return Upgraded(1, Percent(UpgradeType.Gearbox)); } }

    [XmlIgnore]
    public CarStats Stats {
        get {
            var perf = CarPerformance.Instance;
            return new CarStats {
                power = (Torque * Base.torqueRPM / 7127).IntValue,
                mass = Mass.IntValue,
                grip = (Grip * 100).IntValue,
                nitroTime = NitroTime.ToFloat(),
                shiftTimeMs = (ShiftFactor * FInt.Create(perf.shiftTimes[(int)Car.ShiftType.Perfect]) * 1000).IntValue
            };
        }
    }

    /// <summary>
    /// The car's ratingBase, raised as the fitted upgrades shorten its simulated time below the stock
    /// one, which is simulated once per car.
    /// </summary>
    [XmlIgnore]
    public int Rating {
        get {
            int stockTime;
            if (!stockTimes.TryGetValue(id, out stockTime)) stockTimes[id] = stockTime = new CarParams(id, new int[upgrades.Length]).GetSimTime();
            return CarManager.Instance.GetCar(id).ratingBase * stockTime / GetSimTime();
        }
    }

    public CarParams Clone() {
        var copy = (CarParams)MemberwiseClone();
        copy.upgrades = (int[])upgrades.Clone();
        return copy;
    }

    /// <summary>
    /// The quarter-mile time in ms, driven perfectly: launch and shifts in the middle of each window.
    /// </summary>
    public int GetSimTime() {
        if (simUpgrades == null || !System.Linq.Enumerable.SequenceEqual(simUpgrades, upgrades)) {
            simUpgrades = (int[])upgrades.Clone();
            var car = new Car(this, RaceDistance.Quarter, 100);
            car.SetupForAI(null);
            simTime = car.RunToFinish();
        }
        return simTime;
    }
}
