// Stand-in for Unity's UnityEngine.SocialPlatforms: the user, score and leaderboard contracts and their plain local forms.
using System;

namespace UnityEngine.SocialPlatforms {
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

    public struct Range {
        public int from, count;
        public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
    }

    public interface IUserProfile {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore {
        long value { get; }
        string userID { get; }
        int rank { get; }
    }

    /// <summary>
    /// Unity's ILeaderboard also has SetUserFilter, the user and time scopes, a title and a loading
    /// flag, which this stub leaves out.
    /// </summary>
    public interface ILeaderboard {
        void LoadScores(Action<bool> callback);
        string id { get; set; }
        Range range { get; set; }
        IScore localUserScore { get; }
        uint maxRange { get; }
        IScore[] scores { get; }
    }

    // Signs in only the player the host allowed through Social.AllowSignIn.
    public class LocalUser : ILocalUser {
        public string userName { get; private set; }
        public string id { get; private set; }
        public bool isFriend => false;
        public UserState state => authenticated ? UserState.Online : UserState.Offline;
        public Texture2D image => null;
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback) {
            if (Social.allowedId != null) { authenticated = true; userName = Social.allowedName; id = Social.allowedId; Social.allowedName = Social.allowedId = null; }
            callback?.Invoke(authenticated);
        }
    }

    public class Score : IScore {
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public string userID { get; set; }
        public int rank { get; set; }
    }

    public class Leaderboard : ILeaderboard {
        public string id { get; set; }
        public Range range { get; set; } = new Range(1, 10);
        public IScore localUserScore { get; private set; }
        public uint maxRange { get; private set; }
        public IScore[] scores { get; private set; } = new IScore[0];

        // Best score per player in rank order, narrowed by range.
        public void LoadScores(Action<bool> callback) {
            Score[] all = Social.Ranked(id);
            string me = Social.localUser.authenticated ? Social.localUser.id : null;
            scores = Array.FindAll(all, s => s.rank >= range.from && s.rank < range.from + range.count);
            localUserScore = Array.Find(all, s => s.userID == me);
            maxRange = (uint)all.Length;
            callback?.Invoke(all.Length > 0);
        }
    }
}
