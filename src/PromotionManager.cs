/*
 * Tracks one starter-pack offer in PlayerPrefs: the pack id, its start time in ticks and a flag
 * set once an offer is cleared. Instance loads the saved state on first use. Init drops the cached
 * instance, reloads it, and starts the first configured pack when none is active and none was ever
 * cleared. Whether a pack is active and how long it has left come from the game data's pack
 * duration measured against the local clock.
 */
using System;
using UnityEngine;

public class PromotionManager {
    private const string PackPrefsKey = "StarterPackId";
    private const string PackStartPrefsKey = "StarterPackStart";
    private const string PackDonePrefsKey = "StarterPackDone";

    private static PromotionManager instance;
    public static PromotionManager Instance {
        get {
            if(instance == null) {
                instance = new PromotionManager();
                instance.Load();
            }
            return instance;
        }
    }

    public string currentStarterPackId { get; private set; }
    private DateTime packStart;

    public static void Init() {
        // Forces a fresh Load from PlayerPrefs on the next Instance access.
        instance = null;
        if(!Instance.HasStarterPackActive() && PlayerPrefs.GetInt(PackDonePrefsKey) == 0) {
            StarterPackData[] packs = GameData.instance.shopData.starterPacks;
            if(packs != null && packs.Length > 0) {
                Instance.StartStarterPack(packs[0].id);
            }
        }
    }

    public StarterPackData CurrentPack {
        get {
            return Array.Find(GameData.instance.shopData.starterPacks, sp => sp.id == currentStarterPackId);
        }
    }

    public bool HasStarterPackActive() {
        StarterPackData pack = CurrentPack;
        // A duration of zero or less means the pack never runs out.
        return pack != null && (pack.durationHours <= 0 || SecondsUntilCurrentPackEnd > 0);
    }

    public int SecondsUntilCurrentPackEnd {
        get {
            StarterPackData pack = CurrentPack;
            if(pack == null || pack.durationHours <= 0) {
                return 0;
            }
            // Started at 10:00 with durationHours 2, this gives 1800 at 11:30; after 12:00 the
            // negative span is clamped to 0.
            return Mathf.Max(0, (int)(packStart.AddHours(pack.durationHours) - DateTime.Now).TotalSeconds);
        }
    }

    public void StartStarterPack(string packId) {
        currentStarterPackId = packId;
        packStart = DateTime.Now;
        PlayerPrefs.SetString(PackPrefsKey, packId);
        PlayerPrefs.SetString(PackStartPrefsKey, packStart.Ticks.ToString());
    }

    public void ClearStarterPack() {
        currentStarterPackId = null;
        PlayerPrefs.SetString(PackPrefsKey, string.Empty);
        // The done flag keeps Init from starting a pack again.
        PlayerPrefs.SetInt(PackDonePrefsKey, 1);
    }

    private void Load() {
        currentStarterPackId = PlayerPrefs.GetString(PackPrefsKey);
        string start = PlayerPrefs.GetString(PackStartPrefsKey);
        packStart = string.IsNullOrEmpty(start) ? DateTime.Now : new DateTime(long.Parse(start));
    }
}
