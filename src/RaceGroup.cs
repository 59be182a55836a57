using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The races of one kind in a tier, raced in order; the player's step through them is saved per
/// tier and variant.
/// </summary>
[Serializable]
public class RaceGroup<T> where T : RaceData, new() {
    [XmlAttribute("map")] public string mapNameId;
    [XmlAttribute("pic")] public string mapPicId;
    [XmlAttribute] public float x;
    [XmlAttribute] public float y;
    [XmlArrayItem("race")] public T[] races = new T[0];

    [XmlIgnore] public int Tier { get; private set; }
    [XmlIgnore] public RaceVariant Variant { get; private set; }

    public Vector2 mapPosition { get { return new Vector2(x, y); } }
    public string MapNameId { get { return mapNameId; } }
    public string MapPicId { get { return mapPicId; } }
    public int MaxStep { get { return races.Length; } }
    public int CurrentStep { get { return Mathf.Min(SavedStep, MaxStep); } }
    public bool IsCompleted { get { return CurrentStep >= MaxStep; } }
    protected int SavedStep { get { return RaceManager.GetStep(Tier, Variant); } }

    public void Init(int tier, RaceVariant variant) {
        Tier = tier;
        Variant = variant;
        for (int i = 0; i < races.Length; i++) {
            races[i].SetGroup(tier, variant, i, races.Length);
        }
    }

    public bool HasRaces() {
        return races.Length > 0;
    }

    /// <summary>
    /// After the last race is won the last race stays current.
    /// </summary>
    public virtual T GetCurrentRace() {
        return races[Mathf.Min(CurrentStep, MaxStep - 1)];
    }

    public virtual bool CanRace() {
        return HasRaces() && RaceManager.Instance.IsTierUnlocked(Tier) && !IsCompleted;
    }
}
