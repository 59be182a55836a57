using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Gathers a leaderboard's players: a first page from the top or centred on the local player, then
/// up to the given number of further pages in one direction, one request per RequestInterval of
/// Tick, and at last the players' profiles. Scores are kept in the order walked: best first going
/// Next, worst first going Prev.
/// </summary>
public class LeaderboardPlayerAggregator {
    public enum Direction { Next, Prev }

    public const int PageSize = 25;
    public const float RequestInterval = 1f;

    public List<GameServicesScore> scores = new List<GameServicesScore>();

    public bool IsCompleted { get; private set; }

    private Direction direction;
    private int pagesLeft;
    private ScorePageToken nextPage;
    private float wait;

    public void GetScores(string leaderboardId, bool centered, int iterations, Direction dir) {
        direction = dir;
        pagesLeft = iterations;
        GameServices.LoadScores(leaderboardId, centered ? LeaderboardStart.PlayerCentered : LeaderboardStart.TopScores, PageSize, PageLoaded);
    }

    public void Tick(float deltaTime) {
        if (nextPage == null) {
            return;
        }
        wait -= deltaTime;
        if (wait <= 0f) {
            ScorePageToken page = nextPage;
            nextPage = null;
            GameServices.LoadMoreScores(page, PageSize, PageLoaded);
        }
    }

    private void PageLoaded(LeaderboardScoreData data) {
        if (data.Valid) {
            IScore[] page = data.Scores;
            for (int i = 0; i < page.Length; i++) {
                IScore score = page[direction == Direction.Next ? i : page.Length - 1 - i];
                if (!scores.Exists(s => s.userId == score.userID)) {
                    scores.Add(new GameServicesScore(score));
                }
            }
            ScorePageToken token = direction == Direction.Next ? data.NextPageToken : data.PrevPageToken;
            if (pagesLeft > 0 && token != null) {
                pagesLeft--;
                nextPage = token;
                wait = RequestInterval;
                return;
            }
        }
        GameServices.LoadUsers(scores.ConvertAll(s => s.userId).ToArray(), ProfilesLoaded);
    }

    /// <summary>
    /// A player whose profile did not load is dropped, since every stored score needs a name.
    /// </summary>
    private void ProfilesLoaded(GameServicesUserProfile[] profiles) {
        foreach (GameServicesScore score in scores) {
            score.profile = Array.Find(profiles, p => p.id == score.userId);
        }
        scores.RemoveAll(s => s.profile == null);
        IsCompleted = true;
    }
}
