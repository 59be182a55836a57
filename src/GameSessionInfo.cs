/*
 * Keeps session and race statistics in static fields shared by the whole game. Init must run once
 * at startup: it loads the stored session count, increments it and writes it back, and only that
 * count is persisted, so every other counter lasts for the process alone. RaceCompleted sends each
 * result to RaceWon or RaceLost, which update the totals, the win streak, a balance floored at
 * zero, repeated losses on the same RaceData and a ten-slot ring of outcomes that
 * GetWonRaceCountIn and IsLastRaceWon read back from newest to oldest.
 */
using UnityEngine;

public class GameSessionInfo
{
    private const string PrefsKey = "SessionCount";
    public static int sessionNumber;
    public static bool askedAboutLowFuel;

    public static RaceData lastRaceData;
    public static int timesLostLastRace;
    /// <summary>
    /// Ring of recent outcomes: true is won, false is lost, null is a slot not yet written;
    /// lastRaceIndex is the next slot to fill and goes back to 0 after the last slot.
    /// </summary>
    public static bool?[] lastRaceStates = new bool?[10];

    public static bool isViewingPromotion;

    public static int winCount;
    public static int totalWinCount;
    public static int totalLoseCount;
    public static int totalGameCount;

    public static int gameBalance;
    public static int gamesWonInRow;

    private static int lastRaceIndex;

    public static int resultsOfferShownTimes;
    public static int resultsOfferClicks;
    public static bool resultsOfferIAPClicked;

    public static bool manuallyEnteredIntoStarter;

    public static int iapsBought;

    #region Init

    public static void Init()
    {
        Load();

        // PlayerPrefs.GetInt gives 0 when the key is missing, so the first launch stores 1 and
        // IsFirst returns true.
        sessionNumber++;

        Save();
    }

    #endregion

    #region Race state

    public static void RaceCompleted(RaceData raceData, bool playerWon)
    {
        if (playerWon)
        {
            RaceWon(raceData);
        }
        else
        {
            RaceLost(raceData);
        }
    }

    private static void RaceWon(RaceData raceData)
    {
        winCount++;
        totalWinCount++;

        ResetLostRaces();

        lastRaceStates[lastRaceIndex] = true;
        lastRaceIndex++;
        if (lastRaceIndex >= lastRaceStates.Length)
        {
            lastRaceIndex = 0;
        }

        gamesWonInRow++;

        gameBalance++;
    }

    private static void RaceLost(RaceData raceData)
    {
        totalLoseCount++;

        // Consecutive losses on the same RaceData raise timesLostLastRace; a different race
        // restarts it at 1, and any win clears it through ResetLostRaces.
        if (lastRaceData == null || lastRaceData != raceData)
        {
            lastRaceData = raceData;
            timesLostLastRace = 1;
        }
        else
        {
            timesLostLastRace++;
        }

        lastRaceStates[lastRaceIndex] = false;
        lastRaceIndex++;
        if (lastRaceIndex >= lastRaceStates.Length)
        {
            lastRaceIndex = 0;
        }

        gamesWonInRow = 0;

        gameBalance--;
        if (gameBalance < 0)
        {
            gameBalance = 0;
        }
    }

    public static int? GetWonRaceCountIn(int itemCount)
    {
        // This local is separate from the static winCount field and only counts wins inside the
        // requested window.
        int winCount = 0;
        int knownCount = 0;

        for (int i = 0; i < itemCount; i++)
        {
            // Walks back from the newest entry, so i = 0 reads the slot just before lastRaceIndex.
            // With lastRaceIndex 3 and slots 2, 1, 0 holding true, false, true, itemCount 3 counts
            // 2 wins.
            int raceStateIndex = Helper.ClampRepeat(lastRaceIndex - i - 1, 0, lastRaceStates.Length - 1);

            if (lastRaceStates[raceStateIndex].HasValue)
            {
                knownCount++;

                if (lastRaceStates[raceStateIndex].Value)
                {
                    winCount++;
                }
            }
        }

        // Any unwritten slot in the window makes the result unknown, so null is returned instead
        // of a partial count.
        return knownCount >= itemCount ? (int?)winCount : null;
    }

    #endregion

    #region Get/Set

    public static bool IsFirst()
    {
        return sessionNumber == 1;
    }

    public static bool IsLastRaceWon()
    {
        int raceStateIndex = Helper.ClampRepeat(lastRaceIndex - 1, 0, lastRaceStates.Length - 1);

        // An unwritten slot, as before any race is recorded, counts as not won.
        return lastRaceStates[raceStateIndex].HasValue ? lastRaceStates[raceStateIndex].Value : false;
    }

    public static void ResetLostRaces()
    {
        lastRaceData = null;
        timesLostLastRace = 0;
    }

    #endregion

    #region Load/Save

    private static void Load()
    {
        sessionNumber = PlayerPrefs.GetInt(PrefsKey);
    }

    private static void Save()
    {
        PlayerPrefs.SetInt(PrefsKey, sessionNumber);
    }

    #endregion
}
