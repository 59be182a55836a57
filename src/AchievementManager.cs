/// <summary>
/// The player's streaks of ideal (perfect) starts and shifts; any other start or shift ends its streak.
/// </summary>
public class AchievementManager {
    public static AchievementManager Instance = new AchievementManager();

    public int startStreak;
    public int shiftStreak;

    public void AddIdealStart() { startStreak++; }
    public void AddIdealShift() { shiftStreak++; }
    public void ResetStartStreak() { startStreak = 0; }
    public void ResetShiftStreak() { shiftStreak = 0; }
}
