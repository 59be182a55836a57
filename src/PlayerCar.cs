/*
 * The saved fields hold the car id, paint, decal and upgrade list, and the lookups turn them into
 * the state other code reads. The upgrade dictionary is rebuilt on demand, adding a status for
 * each upgrade type missing from the list. The decal and part group fall back to defaults, and
 * GetParams packs the fitted stages and looks into CarParams, which the simulated quarter time
 * then reuses.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A car the player owns: its paint, decal and the upgrade stages unlocked and fitted; saved with
/// the player's data.
/// </summary>
[Serializable]
public class PlayerCar {
    public string carId;
    public int currentColorId;
    public int currentDecalIndex;
    public int currentDecalColorId;
    public string currentPartGroupId;
    [XmlArrayItem("upgrade")] public List<CarUpgradeStatus> upgrades = new List<CarUpgradeStatus>();

    private Dictionary<UpgradeType, CarUpgradeStatus> statuses;
    private CarParams simParams;

    [XmlIgnore]
    public CarData Data { get { return CarManager.Instance.GetCar(carId); } }

    [XmlIgnore]
    public Dictionary<UpgradeType, CarUpgradeStatus> upgradeStatuses {
        get {
            // Rebuilt when absent or when the list length differs from the dictionary's, as after
            // loading; statuses added here also go into the saved list.
            if (statuses == null || statuses.Count != upgrades.Count) {
                foreach (UpgradeType type in Enum.GetValues(typeof(UpgradeType))) {
                    if (!upgrades.Exists(u => u.type == type))
                        upgrades.Add(new CarUpgradeStatus { type = type });
                }
                statuses = new Dictionary<UpgradeType, CarUpgradeStatus>();
                foreach (CarUpgradeStatus status in upgrades)
                    statuses[status.type] = status;
            }
            return statuses;
        }
    }

    public string GetCurrentDecalId() {
        CarDecalData[] decals = Data.decals;
        if (decals.Length == 0)
            return null;
        // An index past the car's decals falls back to the first decal: with 3 decals, index 5
        // uses decal 0. A car without decals has no decal id.
        return decals[currentDecalIndex < decals.Length ? currentDecalIndex : 0].decalId;
    }

    public string GetCurrentPartGroupId() {
        return string.IsNullOrEmpty(currentPartGroupId) ? Data.GetDefaultPartGroupId() : currentPartGroupId;
    }

    public void SetUsedUpgradeStage(UpgradeType type, int level) {
        CarUpgradeStatus status = upgradeStatuses[type];
        // An unchanged level returns without saving.
        if (status.UsedLevel == level)
            return;
        status.UsedLevel = level;
        PlayerData.Save();
    }

    public CarParams GetParams() {
        // Stages are stored by the upgrade type's numeric value, which must lie below 7.
        int[] stages = new int[7];
        foreach (KeyValuePair<UpgradeType, CarUpgradeStatus> pair in upgradeStatuses)
            stages[(int)pair.Key] = pair.Value.UsedLevel;
        CarParams carParams = new CarParams(carId, stages);
        carParams.colorId = currentColorId;
        carParams.decalId = GetCurrentDecalId();
        carParams.partGroupId = GetCurrentPartGroupId();
        return carParams;
    }

    public int GetSimdQuarterTime() {
        CarParams current = GetParams();
        // The first call keeps these params; later calls only swap in the current upgrades, so
        // paint, decal and part group stay as they were first seen.
        if (simParams == null)
            simParams = current;
        simParams.upgrades = current.upgrades;
        return simParams.GetSimTime();
    }
}
