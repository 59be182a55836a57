using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static cache of leaderboard scores per board, a merged pool of unique players, and the players
/// already used as opponents. The board lists are persisted to PlayerPrefs.
/// </summary>
public class MultiplayerPlayerData
{
    // Map from same player to all of the data we got
    private static string logTag = "[AMP] "; // Active Multiplayer

    private static Dictionary<LeaderboardID, List<GameServicesScore>> playerData;

    private static List<GameServicesScore> allPlayerData;
    private static List<GameServicesScore> usedPlayers;

    // stores the last player's data stored
    private static Dictionary<LeaderboardID, GameServicesScore> currentPlayerData;

    // due to the way rankings get recalculated at times, this will go to 6 tiers, with 24 opponents in each
    public static Opponent[,] rankingOpponents;

    /// <summary>
    /// Must run before any other member, because every collection is null until then. The ranking
    /// grid holds 6 tiers of 24 opponents.
    /// </summary>
    public static void Init()
    {
        //initialize
        playerData        = new Dictionary<LeaderboardID, List<GameServicesScore>>();
        currentPlayerData = new Dictionary<LeaderboardID, GameServicesScore>();
        allPlayerData     = new List<GameServicesScore>();
        usedPlayers       = new List<GameServicesScore>();
        rankingOpponents  = new Opponent[6, 24];
    }

    // Add setup data
    public static void AddData(LeaderboardID leaderboardId, List<GameServicesScore> scoreList)
    {
        // Remove existing data (if we're writing it again to reset the whole thing)
        if (playerData.ContainsKey(leaderboardId))
        {
            playerData.Remove(leaderboardId);
        }

        // Replaces this board's list. The merged pool only grows, so players from earlier lists
        // stay in it.
        playerData.Add(leaderboardId, scoreList);

        foreach (GameServicesScore score in scoreList)
        {
            // if this player isn't already on the list
            if (!WasPlayerUsed(score, allPlayerData))
            {
                allPlayerData.Add(score);
            }
        }

        SavePlayerData(leaderboardId, scoreList);
    }

    /// <summary>
    /// A score with no userId is neither stored nor saved.
    /// </summary>
    public static void AddCurrentPlayerData(LeaderboardID leaderboardId, GameServicesScore score)
    {
        if (string.IsNullOrEmpty(score.userId))
        {
            // not signed in; no score exists?
            return;
        }

        // Remove existing data (if we're writing it again to reset the whole thing)
        if (currentPlayerData.ContainsKey(leaderboardId))
        {
            currentPlayerData.Remove(leaderboardId);
        }

        currentPlayerData.Add(leaderboardId, score);

        SaveCurrentPlayerData(leaderboardId, score);

        // Mark the player as used so they don't race themselves
        MarkOpponentAsUsed(score);
    }

    // Return an opponent Opponent interface
    public static Opponent OpponentFromScorePosition(int positionIndex, LeaderboardID leaderboardId, bool forRanking = false)
    {
        // Takes the score at positionIndex from the board. An index past the list, or an unknown
        // board, falls back to a random player from the pool. Returns null when that fallback
        // finds the pool empty.
        Opponent opponent = new Opponent();

        GameServicesScore foundData;

        if (playerData.ContainsKey(leaderboardId))
        {
            List<GameServicesScore> data = playerData[leaderboardId];

            if (positionIndex < data.Count)
            {
                foundData = data[positionIndex];
            }
            else if (allPlayerData.Count == 0)
            {
                return null;
            }
            else
            {
                foundData = allPlayerData[Random.Range(0, allPlayerData.Count)];
            }
        }
        else
        {
            if (allPlayerData == null || allPlayerData.Count == 0)
            {
                return null;
            }

            foundData = allPlayerData[Random.Range(0, allPlayerData.Count)];
        }

        // Ranking lookups may return used players. Other lookups redraw at random until an unused
        // player is drawn; when every player in the pool is used, the drawn one is kept.
        if (WasPlayerUsed(foundData)  && !forRanking && allPlayerData.Exists(p => !WasPlayerUsed(p)))
        {
            // if we used this player, reroll to find a nonused player
            do
            {
                foundData = allPlayerData[Random.Range(0, allPlayerData.Count)];
            }
            while ( WasPlayerUsed( foundData ) );
        }

        opponent.name      = foundData.profile.userName;
        opponent.mpProfile = foundData.profile;

        return opponent;
    }

    private static bool WasPlayerUsed( GameServicesScore score, List<GameServicesScore> listToCheck = null )
    {
        return WasPlayerUsed( score.userId, listToCheck );
    }

    /// <summary>
    /// A null list means checking against usedPlayers.
    /// </summary>
    private static bool WasPlayerUsed( string userId, List<GameServicesScore> listToCheck = null )
    {
        if ( listToCheck == null )
        {
            listToCheck = usedPlayers;
        }

        return listToCheck.FindIndex( ( s => s.userId == userId ) ) >= 0;
    }

    private static void SaveCurrentPlayerData(LeaderboardID leaderboardId, GameServicesScore score)
    {
        string avatarURL = score.profile.AvatarURL;

        if (string.IsNullOrEmpty(avatarURL))
        {
            avatarURL = "[none]";
        }

        // Format is name|avatar|rank|userId| with a trailing separator. A missing avatar is
        // written as [none] so the field is never empty. The key is "PL" plus the board name.
        string serializedString = score.profile.userName + "|" + avatarURL + "|" + score.rank + "|" + score.userId + "|";
        PlayerPrefs.SetString( "PL" + leaderboardId, serializedString);
        PlayerPrefs.Save();
    }

    private static void SavePlayerData(LeaderboardID leaderboardId, List<GameServicesScore> scoreList)
    {
        string serializedString = string.Empty;
        string avatarURL        = string.Empty;

        foreach (GameServicesScore score in scoreList)
        {
            // profilename, avatar url,rank, user id
            avatarURL = score.profile.AvatarURL;

            if (string.IsNullOrEmpty(avatarURL))
            {
                avatarURL = "[none]";
            }

            // Each player adds four fields; e.g. two players give "a|[none]|1|id1|b|url|2|id2|".
            serializedString += score.profile.userName + "|" + avatarURL + "|" + score.rank + "|" + score.userId + "|";
        }

        PlayerPrefs.SetString(leaderboardId.ToString(), serializedString);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Restores every board that has a saved list. The local player is restored first, so they are
    /// marked used before the opponents load.
    /// </summary>
    public static void CheckSavedData()
    {
        if (HasSavedData())
        {
            List<GameServicesScore>    savedList = new List<GameServicesScore>();
            GameServicesScore          savedScore;

            foreach (object val in System.Enum.GetValues(typeof (LeaderboardID)))
            {
                // We have found a matching key; load this data in
                if (PlayerPrefs.GetString(val.ToString()).Length > 0)
                {
                    MultiplayerController.currentLoadingLeaderboardId = (LeaderboardID) val;

                    #region Loading Local Player's data

                    string savedLocalPlayerString = PlayerPrefs.GetString("PL" + val.ToString());

                    if (!string.IsNullOrEmpty(savedLocalPlayerString))
                    {
                        string[] savedString = savedLocalPlayerString.Split(new char[]
                        {
                            '|'
                        });

                        savedScore = ParseScore(savedString, 0);
                    }
                    else
                    {
                        savedScore = new GameServicesScore();
                    }

                    MultiplayerController.playerScore = savedScore;

                    AddCurrentPlayerData(( LeaderboardID ) val, savedScore);

                    #endregion

                    savedList = new List<GameServicesScore>();

                    string savedString2 = PlayerPrefs.GetString(val.ToString());
                    // Drops the trailing '|' so Split returns no empty last element: two players
                    // give 8 fields, read in steps of 4.
                    savedString2 = savedString2.Substring( 0, savedString2.Length - 1 );

                    string[] savedArray = savedString2.Split(new char[]
                    {
                        '|'
                    });

                    // go through array
                    for (int i = 0; i < savedArray.Length; i += 4)
                    {
                        savedScore = ParseScore(savedArray, i);

                        savedList.Add(savedScore);
                    }

                    // Lowest rank first before the list is stored.
                    savedList.Sort((p1, p2) => p1.rank.CompareTo( p2.rank ));
                    AddData((LeaderboardID) val, savedList);

                    MultiplayerController.instance.InitLoadedScores( savedList, true );
                }
            }
        }
    }

    /// <summary>
    /// Reads four fields from startIndex: name, avatar, rank, id. The profile constructor takes
    /// them as name, id, avatar. An unparsable rank stays at its default, and a decimal rank is
    /// truncated.
    /// </summary>
    private static GameServicesScore ParseScore( string[] splitString, int startIndex )
    {
        GameServicesScore score;

        string avatarURL = splitString[ startIndex + 1 ];

        if (avatarURL == "[none]")
        {
            avatarURL = string.Empty;
        }

        score         = new GameServicesScore();
        score.profile = new GameServicesUserProfile( splitString[ startIndex ], splitString[ startIndex + 3 ],
                                                     avatarURL );

        score.userId = score.profile.id;

        // parsing values
        double score_X;

        if (double.TryParse(splitString[startIndex + 2], out score_X))
        {
            score.rank = (int) score_X;
        }
        return score;
    }

    /// <summary>
    /// empty_id asks whether any board has saved data; any other id checks only that board's key.
    /// </summary>
    public static bool HasSavedData(LeaderboardID leaderboardId)
    {
        bool savedData = false;

        if (leaderboardId == LeaderboardID.empty_id)
        {
            // Iterate through all data (initial load on app start)
            foreach (object val in System.Enum.GetValues(typeof (LeaderboardID)))
            {
                if (PlayerPrefs.HasKey(val.ToString()))
                {
                    savedData = true;
                }
            }
        }
        else
        {
            // Iterate through entire dataset and get a match that matches the passed in key
            foreach (object val in System.Enum.GetValues(typeof (LeaderboardID)))
            {
                // We have found a matching key
                if (PlayerPrefs.HasKey(val.ToString()))
                {
                    if (val.ToString().Equals(leaderboardId.ToString()))
                    {
                        savedData = true;
                        break;
                    }
                }
            }
        }

        return savedData;
    }

    private static bool HasSavedData()
    {
        return HasSavedData(LeaderboardID.empty_id);
    }

    /// <summary>
    /// The opponent is looked up in the pool by profile id; a player not in the pool is ignored.
    /// </summary>
    public static void MarkOpponentAsUsed( Opponent opponent )
    {
        MarkOpponentAsUsed( allPlayerData.Find( ( p => p.userId == opponent.mpProfile.id ) ) );
    }

    private static void MarkOpponentAsUsed( GameServicesScore score )
    {
        if ( score == null )
        {
            return;
        }

        // if this player isn't already on the list
        if ( !WasPlayerUsed( score, null ) )
        {
            usedPlayers.Add( score );
        }

        // Check if we're running out of data
        if ( usedPlayers.Count >= allPlayerData.Count - 10 && allPlayerData.Count > 0 )
        {
            MultiplayerController.GetAllDataForTier( true, false );
        }
    }
}
