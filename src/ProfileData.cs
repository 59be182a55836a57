using UnityEngine;

public static class ProfileData {
    private const string PremiumEarnedKey = "ProfilePremiumEarned";

    public static int PremiumEarned {
        get { return PlayerPrefs.GetInt(PremiumEarnedKey); }
    }

    public static void AddPremium(int amount) {
        PlayerPrefs.SetInt(PremiumEarnedKey, PremiumEarned + amount);
    }
}
