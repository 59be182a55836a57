// Stand-in for Unity's Social (UnityEngine): the local social platform; nobody is signed in until the host allows a
// player, and reported scores are kept in memory and load back. Boards rank the lowest score first, as the game's
// race-time boards do.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
    public static class Social {
        static LocalUser user = new LocalUser();
        static readonly List<Score> posted = new List<Score>();
        internal static string allowedName, allowedId;
        static readonly Dictionary<string, string> names = new Dictionary<string, string>();

        public static ILocalUser localUser => user;

        // Host side: lets the next Authenticate sign this player in.
        public static void AllowSignIn(string userName, string id) { allowedName = userName; allowedId = id; names[id] = userName; }
        static Social() { EngineHost.ResetHook += () => { user = new LocalUser(); posted.Clear(); names.Clear(); allowedName = allowedId = null; }; }

        // Profiles of the players known to the platform (those the host allowed to sign in).
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) =>
            callback?.Invoke(Array.ConvertAll(Array.FindAll(userIDs, names.ContainsKey), id => (IUserProfile)new Profile { userName = names[id], id = id }));

        class Profile : IUserProfile {
            public string userName { get; set; }
            public string id { get; set; }
            public bool isFriend => false;
            public UserState state => UserState.Offline;
            public Texture2D image => null;
        }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            if (user.authenticated) posted.Add(new Score { leaderboardID = board, value = score, userID = user.id });
            callback?.Invoke(user.authenticated);
        }

        public static ILeaderboard CreateLeaderboard() => new Leaderboard();

        internal static Score[] Ranked(string board) {
            List<Score> best = new List<Score>();
            foreach (Score s in posted) {
                if (s.leaderboardID != board) continue;
                int i = best.FindIndex(b => b.userID == s.userID);
                if (i < 0) best.Add(s); else if (s.value < best[i].value) best[i] = s;
            }
            best.Sort((a, b) => a.value.CompareTo(b.value));
            return best.ConvertAll(s => new Score { leaderboardID = board, value = s.value, userID = s.userID, rank = best.IndexOf(s) + 1 }).ToArray();
        }
    }
}
