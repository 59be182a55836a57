using UnityEngine.SocialPlatforms;

/// <summary>
/// One leaderboard entry: the player's rank and id, and their profile once it is loaded.
/// </summary>
public class GameServicesScore {
    public GameServicesUserProfile profile;
    public string userId;
    public int rank;

    public GameServicesScore() { }

    public GameServicesScore(IScore score) {
        userId = score.userID;
        rank = score.rank;
    }
}
