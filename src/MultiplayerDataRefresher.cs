/*
 * Periodically refetches multiplayer data from two endless coroutines, one pulling all tier data
 * and one refreshing ranking opponents, on an instance that Init spawns under the persistent
 * anchor. While multiplayer cannot be used, each loop polls every 30 seconds. The ranking loop
 * also holds off during a multiplayer race. Each call to a public starter launches one more loop.
 */
using System.Collections;
using UnityEngine;

public class MultiplayerDataRefresher : MonoBehaviour
{
    private static string logTag = "[MultiplayerDataRefresher] ";
    public static MultiplayerDataRefresher instance;

    private int refreshIntervalMin = 5; // we'll retrieve a whole bunch of data every 5min
    private int refreshRankingIntervalMin = 2; // more refreshed retrieve for each ranking every 2min

    public static void Init()
    {
        instance = CreationHelper.SpawnScriptInstance<MultiplayerDataRefresher>(PersistentAnchor.Get());
    }

    public void StartRefreshCheck()
    {
        if (!instance)
        {
            Init();
        }

        this.StartCoroutine(StartRefreshCor);
    }

    private IEnumerator StartRefreshCor()
    {
        while (true)
        {
            // Only download data if needed
            if (MultiplayerController.CanUseMultiplayer())
            {
                // Minutes become seconds, so 5 * 60 = 300 s. The wait comes before the fetch, so
                // the first fetch lands a full interval after start, and CanUseMultiplayer is not
                // checked again after the wait.
                float refreshTarget = refreshIntervalMin * 60;
                yield return new WaitForSeconds( refreshTarget );

                MultiplayerController.GetAllDataForTier( true, true );
            }
            else
            {
                yield return new WaitForSeconds(30);
            }
        }
    }

    public void RankingRefresh()
    {
        if ( !instance )
        {
            Init();
        }

        this.StartCoroutine(RankingRefreshCor);
    }

    private IEnumerator RankingRefreshCor()
    {
        while ( true )
        {
            // Only download ranking data if needed - flag to not refresh during races
            if ( MultiplayerController.CanUseMultiplayer() && !MultiplayerController.IsInMultiplayerRace )
            {
                // 2 * 60 = 120 s between ranking refreshes, again waiting first and then fetching.
                float refreshTarget = refreshRankingIntervalMin * 60;
                yield return new WaitForSeconds( refreshTarget );

                MultiplayerController.instance.SetRankingOpponents();
            }
            else
            {
                yield return new WaitForSeconds(30);
            }
        }
    }
}
