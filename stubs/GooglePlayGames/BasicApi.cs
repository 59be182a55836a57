// Stand-in for Google Play Games (GooglePlayGames.BasicApi): the leaderboard request and result types, as plain data.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi {
    public enum ResponseStatus { STATUS_OK = 1, STATUS_STALE_DATA = 2, STATUS_NETWORK_ERROR_NO_DATA = -1, STATUS_NOT_AUTHORIZED = -3 }
    public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }
    public enum LeaderboardCollection { Public = 1, Social = 2 }
    public enum ScorePageDirection { Forward = 1, Backward = 2 }

    public class ScorePageToken {
        /// <summary>
        /// The collection, timeSpan and direction arguments are ignored in this stub, which keeps
        /// only the id and rank, unlike Google Play Games, whose token also exposes Collection and
        /// TimeSpan.
        /// </summary>
        public ScorePageToken(string leaderboardId, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, ScorePageDirection direction, int fromRank) {
            LeaderboardId = leaderboardId;
            FromRank = fromRank;
        }

        public string LeaderboardId { get; }
        public int FromRank { get; }
    }

    public class LeaderboardScoreData {
        public LeaderboardScoreData(string leaderboardId, ResponseStatus status = ResponseStatus.STATUS_OK) {
            Id = leaderboardId;
            Status = status;
        }

        public bool Valid => Status == ResponseStatus.STATUS_OK || Status == ResponseStatus.STATUS_STALE_DATA;
        public ResponseStatus Status { get; set; }
        public string Id { get; set; }
        public ulong ApproximateCount { get; set; }
        public IScore PlayerScore { get; set; }
        public IScore[] Scores { get; set; } = new IScore[0];
        public ScorePageToken PrevPageToken { get; set; }
        public ScorePageToken NextPageToken { get; set; }
    }
}
