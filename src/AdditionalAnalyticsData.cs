/*
 * Stores the count of bought refills in PlayerPrefs, which returns 0 while the key is unset.
 */
using UnityEngine;

public static class AdditionalAnalyticsData {
    private const string RefillsPrefsKey = "AnalyticsTotalRefills";

    public static int TotalRefillsBought {
        get { return PlayerPrefs.GetInt(RefillsPrefsKey); }
        set { PlayerPrefs.SetInt(RefillsPrefsKey, value); }
    }
}
