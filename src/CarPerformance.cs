using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The simulation's numbers: the race rules, the upgrade effects and each car's base performance,
/// read from Resources/CarPerformance.xml. Arrays by ShiftType hold VeryEarly, Early, Good, Perfect,
/// Late; arrays by UpgradeType hold Tires, Nitro, Intake, Engine, Gearbox, Turbo, Body.
/// </summary>
public class CarPerformance {
    public class Model {
        [XmlAttribute] public string id;
        [XmlAttribute] public int idleRPM;
        [XmlAttribute] public int maxRPM;
        [XmlAttribute] public int torqueRPM;
        [XmlAttribute] public double torque;
        [XmlAttribute] public double mass;
        [XmlAttribute] public double grip;
        [XmlAttribute] public double drag;
        [XmlAttribute] public double nitroTime;
        [XmlAttribute] public double nitroThrust;
        [XmlElement("gear")] public Car.Gear[] gears;
    }

    public const string Path = "CarPerformance";

    public double[] distances;
    public int stepMs;
    public double revUpRPM;
    public double revDownRPM;
    public int goodRange;
    public int earlyRange;
    public double lowTorque;
    public double highTorque;
    public double gravity;
    public double[] shiftTimes;
    public double[] launchPenalty;
    public bool[] launchWheelspin;
    public double launchThrust;
    public int[] upgradePercents;
    public int aiNitroGear;
    public int aiSpreadRPM;
    public int minEngineMult;
    public int maxEngineMult;
    [XmlElement("car")] public Model[] cars;

    static CarPerformance loaded;

    public static CarPerformance Instance {
        get {
            if (loaded == null) {
                loaded = FileManager.GetFromXMLFile<CarPerformance>(Resources.Load(Path) as TextAsset);
            }
            return loaded;
        }
    }

    public Model Get(string id) {
        for (int i = 0; i < cars.Length; i++) {
            if (cars[i].id == id) return cars[i];
        }
        throw new System.ArgumentException("No performance data for car " + id);
    }
}
