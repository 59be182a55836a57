/*
 * Signs the local player in and reads leaderboard pages through Unity's Social API, and hands each
 * result to a callback as LeaderboardScoreData. LoadScores starts either at rank 1 or with a
 * one-row probe board that finds the player's rank and then centres a page on it. LoadMoreScores
 * instead starts from a ScorePageToken. Every page goes through LoadPage. When signed out or
 * offline, LoadPage answers at once with an error status. Otherwise it fills in the scores and
 * adds tokens for the pages before and after.
 */
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Sign-in and leaderboards of the game services, over the platform's Social API: scores come in
/// pages of a board, from the top or centred on the player, with tokens for the pages around them.
/// </summary>
public static class GameServices {
    public static event Action PlayerAuthdEvent;
    public static event Action PlayerAuthFailedEvent;

    public static bool IsPlayerAuthenticated() {
        return Social.localUser.authenticated;
    }

    public static string GetPlayerName() {
        return IsPlayerAuthenticated() ? Social.localUser.userName : string.Empty;
    }

    public static GameServicesUserProfile GetLocalPlayerProfile() {
        return IsPlayerAuthenticated() ? new GameServicesUserProfile(Social.localUser) : null;
    }

    /// <summary>
    /// Returns whether the attempt started; its result comes through PlayerAuthdEvent or
    /// PlayerAuthFailedEvent.
    /// </summary>
    public static bool AuthenticatePlayer(bool silent) {
        // Offline, the failure is raised at once: PlayerAuthFailedEvent fires synchronously,
        // before the caller sees false.
        if (!Connectivity.IsInternetConnected()) {
            AuthFinished(false);
            return false;
        }
        Social.localUser.Authenticate(AuthFinished);
        return true;
    }

    private static void AuthFinished(bool success) {
        // The handler is copied to a local first, so a subscriber leaving between the null check
        // and the call can't make the call hit null.
        Action handler = success ? PlayerAuthdEvent : PlayerAuthFailedEvent;
        if (handler != null) handler();
    }

    /// <summary>
    /// Posts a score to a board while a player is signed in.
    /// </summary>
    public static void ReportScore(string leaderboardId, long score) {
        if (IsPlayerAuthenticated()) {
            Social.ReportScore(score, leaderboardId, null);
        }
    }

    public static void GetPlayerScore(string leaderboardId, Action<LeaderboardScoreData> callback) {
        LoadScores(leaderboardId, LeaderboardStart.PlayerCentered, 1, callback);
    }

    public static void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, Action<LeaderboardScoreData> callback) {
        // A signed-out caller also takes this branch, and LoadPage then answers with
        // STATUS_NOT_AUTHORIZED.
        if (start == LeaderboardStart.TopScores || !IsPlayerAuthenticated()) {
            LoadPage(leaderboardId, 1, rowCount, callback);
            return;
        }
        // The probe only has to learn the local player's rank, so it asks for a single row.
        ILeaderboard probe = CreateBoard(leaderboardId, 1, 1);
        probe.LoadScores(ok => {
            // This puts the player mid-page: rank 40 with 25 rows starts at 40 - 12 = 28. Rank 5
            // gives -7, which is raised to 1. With no score for the player, the page starts at the
            // top.
            int from = probe.localUserScore != null ? Mathf.Max(1, probe.localUserScore.rank - rowCount / 2) : 1;
            LoadPage(leaderboardId, from, rowCount, callback);
        });
    }

    public static void LoadMoreScores(ScorePageToken token, int rowCount, Action<LeaderboardScoreData> callback) {
        LoadPage(token.LeaderboardId, token.FromRank, rowCount, callback);
    }

    public static void LoadUsers(string[] userIds, Action<GameServicesUserProfile[]> callback) {
        Social.LoadUsers(userIds, users => callback(Array.ConvertAll(users, u => new GameServicesUserProfile(u))));
    }

    private static ILeaderboard CreateBoard(string leaderboardId, int from, int count) {
        ILeaderboard board = Social.CreateLeaderboard();
        board.id = leaderboardId;
        // Range takes the first rank to fetch and the number of rows.
        board.range = new UnityEngine.SocialPlatforms.Range(from, count);
        return board;
    }

    private static void LoadPage(string leaderboardId, int from, int rowCount, Action<LeaderboardScoreData> callback) {
        if (!IsPlayerAuthenticated() || !Connectivity.IsInternetConnected()) {
            // A signed-in player who is offline gets a network error, and a signed-out player gets
            // not-authorized, with no scores either way.
            callback(new LeaderboardScoreData(leaderboardId, IsPlayerAuthenticated() ? ResponseStatus.STATUS_NETWORK_ERROR_NO_DATA : ResponseStatus.STATUS_NOT_AUTHORIZED));
            return;
        }
        ILeaderboard board = CreateBoard(leaderboardId, from, rowCount);
        board.LoadScores(ok => {
            LeaderboardScoreData data = new LeaderboardScoreData(leaderboardId, ResponseStatus.STATUS_OK);
            data.ApproximateCount = board.maxRange;
            data.PlayerScore = board.localUserScore;
            data.Scores = board.scores;
            // The previous page ends just before this one and starts at rank 1 at the earliest:
            // from 28 with 25 rows gives 3, and from 10 gives 1.
            if (from > 1) {
                data.PrevPageToken = new ScorePageToken(leaderboardId, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, ScorePageDirection.Backward, Mathf.Max(1, from - rowCount));
            }
            // A next page is offered only if its first rank is within the board: from 1 with 25
            // rows needs maxRange of at least 26.
            if (from + rowCount <= board.maxRange) {
                data.NextPageToken = new ScorePageToken(leaderboardId, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, ScorePageDirection.Forward, from + rowCount);
            }
            callback(data);
        });
    }
}
