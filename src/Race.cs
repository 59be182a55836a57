/// <summary>
/// The race being run: the menu sets it before loading the race scene, and the scene reads it.
/// </summary>
public class Race {
    public static Race current;

    public RaceData raceData;
    public Opponent opponent;
    public bool forfeited;
    public bool won;
    public bool quitToShop;

    public RaceVariant RaceVariant { get; set; }

    /// <summary>
    /// A multiplayer race races an opponent taken from a leaderboard, who carries its profile.
    /// </summary>
    public bool IsMultiplayer {
        get { return opponent != null && opponent.mpProfile != null; }
    }

    /// <summary>
    /// The current race is run again: the same data and opponent, no longer forfeited.
    /// </summary>
    public static void SetRestart() {
        current.forfeited = false;
        MultiplayerController.RaceWasRestarted = true;
    }
}
