/*
 * Coordinates optional online racing against leaderboard players for the race map. Startup spawns
 * one persistent instance, settles whether multiplayer is on, and then queues player-score
 * requests for each unlocked tier; each request runs only after the previous one finishes. Each
 * loaded score list is stored, and the mid-list position for that tier is recorded in startPos.
 * When a race starts, the variant handlers pick a leaderboard player by position and a reference
 * time from TimeSource, then tune the race's existing opponent to that time. Connectivity and
 * sign-in events drive popups and the switch back into multiplayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using TBE.LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiplayerController : MonoBehaviour
{
	/// <summary>
	/// Set in Init before any coroutine starts, because the static helpers below reach instance
	/// methods and fields through it.
	/// </summary>
	public static MultiplayerController instance;
	public static GameServicesScore playerScore;
	public static GameServicesUserProfile playerProfile;
	/// <summary>
	/// Read once when the class is first used, so the last saved server answer applies before any
	/// fetch finishes; GetMultiplayerSetverStatus and InitInternalCor overwrite it.
	/// </summary>
	private static bool multiplayerEnabled = PlayerPrefs.GetInt("multiplayer_enabled", 0) == 1;
	private static string logTag = "[AMP] ";
	/// <summary>
	/// Set the first time the offline popup is shown and cleared only by SwitchBackToMultiplayer.
	/// While set, the offline popup is not repeated and CanUseMultiplayer is false unless a
	/// multiplayer race is already running.
	/// </summary>
	public static bool lostConnectionInThisSession;
	public static LeaderboardID currentLoadingLeaderboardId;
	/// <summary>
	/// True while one leaderboard request is in flight. GetPlayerScore queues new requests instead
	/// of starting them until UpdatePendingLeaderboardsList clears the flag.
	/// </summary>
	private static bool isDataLoading;
	/// <summary>
	/// Leaderboards waiting their turn, with no duplicates. It is created in ContinueLoad before
	/// the first GetAllDataForTier, because a second request there is added to this list.
	/// </summary>
	private static List<LeaderboardID> pendingLeaderboards;
	/// <summary>
	/// Holds the last loaded quarter-mile board's enum value cast to int, which InitLoadedScores
	/// uses as the 1-based tier. DebugLoadLd also steps it.
	/// </summary>
	public static int loadedLeaderboards;
	public MultiplayerRacer currentPlayer;
	public MultiplayerRacer currentOpponent;
	/// <summary>
	/// Cleared at the start of each GoRaceMultiplayer call and set only when CreateMultiplayerRace
	/// actually gets an opponent, so null afterwards means no leaderboard player was used.
	/// </summary>
	public static Opponent nextUsedOpponent;
	/// <summary>
	/// Sets how many pages the score aggregator fetches. It only grows on forced reloads, through
	/// the clamping property below.
	/// </summary>
	private static int loadScoresInterations;
	/// <summary>
	/// Stays true from a forced GetAllDataForTier until the pending queue drains. Queued requests
	/// inherit it, and further GetAllDataForTier calls are ignored meanwhile.
	/// </summary>
	private static bool isForcingReload;
	/// <summary>
	/// Positions GetRandomNumberTest has already handed out in the current round of ten.
	/// </summary>
	private List<int> rankingRacePos;
	private static bool connectionState = false;
	/// <summary>
	/// Marks a connection change whose popup hasn't been handled yet. It lets ConnectionStatePopup
	/// act later when the change arrived outside the menu.
	/// </summary>
	private static bool showConnectionPopup;
	/// <summary>
	/// Makes MultiplayerPlayerData.CheckSavedData run at most once per run of the game.
	/// </summary>
	private static bool hasCheckedSavedData;
	public static string debugMpOpponentName = "MpPlayer";

	public static string debugMpOpponentAvatarUrl = String.Empty;

	/// <summary>
	/// One entry per tier, indexed by tier minus 1. It is filled by InitTimeSource during
	/// ContinueLoad.
	/// </summary>
	public MultiplayerController.TimeSource[] timeSource;
	public static string lastKnownPlayerAvatarUrl;
	/// <summary>
	/// Leaderboard position that each tier's opponent picks start from, indexed directly by tier
	/// number. Slot 0 is unused, which is why the array has TierCount + 1 slots.
	/// </summary>
	public static int[] startPos;

	private static bool _raceWasRestarted;
	public static bool RaceWasRestarted
	{
		get
		{
			return _raceWasRestarted;
		}
		set
		{
			_raceWasRestarted = value;
		}
	}

	private static bool _declinedMultiplayer;
	public static bool DeclinedMultiplayer
	{
		get
		{
			return _declinedMultiplayer;
		}
		set
		{
			_declinedMultiplayer = value;
		}
	}

	private static bool _isInMultiplayerRace;
	/// <summary>
	/// While true, CanUseMultiplayer reports true regardless of connection, sign-in or settings.
	/// </summary>
	public static bool IsInMultiplayerRace
	{
		get
		{
			return _isInMultiplayerRace;
		}
		set
		{
			_isInMultiplayerRace = value;
		}
	}

	/// <summary>
	/// Caps stored values at 5; lower values, including negatives, pass through unchanged. For
	/// example, a sixth forced reload still leaves it at 5.
	/// </summary>
	private static int LoadScoresInterations
	{
		get
		{
			return loadScoresInterations;
		}
		set
		{
			if (value > 5)
			{
				loadScoresInterations = 5;
			}
			else
			{
				loadScoresInterations = value;
			}
		}
	}

	/// <summary>
	/// Must run once before any other member is used. The instance lives under the persistent
	/// anchor, so it and its coroutines outlast scene changes.
	/// </summary>
	public static void Init()
	{
		MultiplayerController multiplayerController = CreationHelper.SpawnScriptInstance<MultiplayerController>(PersistentAnchor.Get());
		multiplayerController.name = "Multiplayer";
		MultiplayerController.instance = multiplayerController;
		MonoBehExtensions.StartCoroutine(MultiplayerController.instance, new MonoBehExtensions.CoroutineTask(MultiplayerController.instance.InitInternalCor));
	}

	private bool IsMultiplayerAvailable()
	{
		return false;
	}

	/// <summary>
	/// Settles multiplayerEnabled first, through the server check or by turning it off, because
	/// ContinueLoad does nothing unless it is true.
	/// </summary>
	private IEnumerator InitInternalCor()
	{
		if (this.IsMultiplayerAvailable())
		{
			yield return MonoBehExtensions.StartCoroutine(this, new MonoBehExtensions.CoroutineTask(this.GetMultiplayerSetverStatus));
		}
		else
		{
			MultiplayerController.multiplayerEnabled = false;
		}
		yield return MonoBehExtensions.StartCoroutine(this, new MonoBehExtensions.CoroutineTask(this.ContinueLoad));
		yield break;
	}

	/// <summary>
	/// Downloads a JSON object of string pairs. Only the exact value "true" under
	/// multiplayer_enabled turns multiplayer on, and any other value turns it off. A missing key or
	/// a request error leaves the current setting alone. The result is saved to PlayerPrefs for the
	/// next launch.
	/// </summary>
	private IEnumerator GetMultiplayerSetverStatus()
	{
		string url = "https://cdn.example/config/MultiplayerJson.txt";
		WWW www = new WWW(url);
		float timer = 0f;
		float timeOut = 5f;
		bool failed = false;
		// Polls once per frame and adds frame time to the timer, giving up once more than 5
		// seconds have passed.
		while (!www.isDone)
		{
			if (timer > timeOut)
			{
				failed = true;
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if (failed && www.error != null)
		{
			www.Dispose();
		}
		yield return www;
		string mpKey = "multiplayer_enabled";
		if (www.error != null)
		{
		}
		else
		{
			Dictionary<string, string> dictionary = JsonMapper.ToObject<Dictionary<string, string>>(www.text);
			if (dictionary.ContainsKey(mpKey))
			{
				if (dictionary[mpKey].Equals("true"))
				{
					PlayerPrefs.SetInt(mpKey, 1);
					MultiplayerController.multiplayerEnabled = true;
				}
				else
				{
					PlayerPrefs.SetInt(mpKey, 0);
					MultiplayerController.multiplayerEnabled = false;
				}
				PlayerPrefs.Save();
			}
		}
		yield break;
	}

	/// <summary>
	/// Order matters here. startPos and timeSource must exist before scores or races use them, and
	/// the pending list must exist before GetAllDataForTier queues into it. Sign-in is checked
	/// after one real-time second; if the player isn't signed in yet, the switch waits for the
	/// authentication event.
	/// </summary>
	private IEnumerator ContinueLoad()
	{
		if (MultiplayerController.multiplayerEnabled)
		{
			Connectivity.networkStateChange += new Action<bool>(MultiplayerController.ConnectionState);
			// Sized TierCount + 1 so tier numbers from 1 to TierCount index it without
			// subtracting.
			startPos = new int[RaceManager.Instance.TierCount + 1];
			MultiplayerController.instance.InitTimeSource();
			MultiplayerController.instance.RefreshPlayer();
			MultiplayerPlayerData.Init();
			MultiplayerController.pendingLeaderboards = new List<LeaderboardID>();
			MultiplayerController.GetAllDataForTier(false, false);
			MultiplayerDataRefresher.Init();
			MultiplayerDataRefresher.instance.StartRefreshCheck();
			MultiplayerDataRefresher.instance.RankingRefresh();
			yield return new WaitForSecondsRealtime(1f);
			if (GameServices.IsPlayerAuthenticated())
			{
				MultiplayerController.ContinueSwitchToMultiplayer();
			}
			else
			{
				GameServices.PlayerAuthdEvent += new Action(MultiplayerController.PlayerAuthenticated);
			}
		}
		yield return null;
	}

	private void RefreshPlayer()
	{
		if (!GameServices.IsPlayerAuthenticated())
		{
			return;
		}
		MultiplayerController.playerProfile = GameServices.GetLocalPlayerProfile();
		MultiplayerController.playerProfile.PreloadAvatar();
	}

	private void RefreshOpponentAvatar(Opponent opponent)
	{
		opponent.mpProfile.PreloadAvatar();
	}

	/// <summary>
	/// Called by ConnectionState while in the menu, and public for later calls once the player is
	/// back in the menu. The popup appears only in the menu, with no other popup open and the
	/// tutorial finished. The pending flag is cleared either way, so a change seen while another
	/// popup is open gets no popup.
	/// </summary>
	public static void ConnectionStatePopup()
	{
		if (!MultiplayerController.showConnectionPopup)
		{
			return;
		}
		bool flag = MultiplayerController.connectionState;
		if (!PopupManager.HasActivePopups() && TutorialManager.Instance.IsDone() && MultiplayerController.IsInMenu())
		{
			// The offline popup appears at most once until the player switches back. Its OK button
			// refreshes the map tiers so they show the offline state.
			if (!flag && !MultiplayerController.lostConnectionInThisSession)
			{
				MultiplayerController.lostConnectionInThisSession = true;
				Popup cleanPopup = PopupManager.GetCleanPopup();
				cleanPopup.Init(null);
				cleanPopup.HideLabel();
				cleanPopup.SetBody("fork_no_internet", new string[0]);
				cleanPopup.SetButtons(new PopupButtonParams[]
				{
					new PopupButtonParams(PopupButton.Variant.Green, new Action(MultiplayerController.RefreshMapPane), true, "popup_ok")
				});
			}
			else if (flag && !MultiplayerController.DeclinedMultiplayer)
			{
				// Offered when the connection returns unless the player already declined. Closing
				// the popup counts as declining, the same as the No button.
				Popup cleanPopup2 = PopupManager.GetCleanPopup();
				cleanPopup2.Init(new Action(MultiplayerController.DontSwitchBackToMultiplayer));
				cleanPopup2.HideLabel();
				cleanPopup2.SetBody("fork_internet_back", new string[0]);
				cleanPopup2.SetButtons(new PopupButtonParams[]
				{
					new PopupButtonParams(PopupButton.Variant.Orange, new Action(MultiplayerController.DontSwitchBackToMultiplayer), true, "popup_no"),
					new PopupButtonParams(PopupButton.Variant.Green, new Action(MultiplayerController.SwitchBackToMultiplayer), true, "popup_yes")
				});
			}
		}
		MultiplayerController.showConnectionPopup = false;
		// Going offline also clears the in-flight flag, so a request cut short by the lost
		// connection doesn't block the next one.
		if (!flag)
		{
			MultiplayerController.isDataLoading = false;
		}
	}

	/// <summary>
	/// Handler for Connectivity.networkStateChange, subscribed in ContinueLoad.
	/// </summary>
	private static void ConnectionState(bool state)
	{
		MultiplayerController.connectionState = state;
		MultiplayerController.showConnectionPopup = true;
		if (MultiplayerController.IsInMenu())
		{
			MultiplayerController.ConnectionStatePopup();
		}
	}

	/// <summary>
	/// Once set, neither the back-online popup nor OnApplicationPause offers multiplayer again.
	/// </summary>
	private static void DontSwitchBackToMultiplayer()
	{
		MultiplayerController.DeclinedMultiplayer = true;
	}

	/// <summary>
	/// Does nothing unless the device is online and the menu scene is active. Otherwise it clears
	/// the lost-connection mark and then signs in or goes straight on.
	/// </summary>
	private static void SwitchBackToMultiplayer()
	{
		if (Connectivity.IsInternetConnected() && MultiplayerController.IsInMenu())
		{
			MultiplayerController.lostConnectionInThisSession = false;
			if (!GameServices.IsPlayerAuthenticated())
			{
				MultiplayerController.AuthAndSwitch();
			}
			else
			{
				MultiplayerController.ContinueSwitchToMultiplayer();
			}
		}
	}

	/// <summary>
	/// Refreshes the profile, checks saved data once per run, requests all unlocked tiers without
	/// forcing, and updates the map.
	/// </summary>
	private static void ContinueSwitchToMultiplayer()
	{
		MultiplayerController.instance.RefreshPlayer();
		if (!MultiplayerController.hasCheckedSavedData)
		{
			MultiplayerController.hasCheckedSavedData = true;
			MultiplayerPlayerData.CheckSavedData();
		}
		MultiplayerController.GetAllDataForTier(false, false);
		MultiplayerController.RefreshMapPane();
	}

	/// <summary>
	/// Any exception while walking the map tiers is discarded, so callers go on regardless of the
	/// menu's state.
	/// </summary>
	private static void RefreshMapPane()
	{
		try
		{
			MapTier[] tiers = MenuControl.instance.mapPane.tiers;
			foreach (MapTier mapTier in tiers)
			{
				mapTier.RefreshMultiplayerStatus();
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Subscribes before authenticating so the success event reaches PlayerAuthenticated. If
	/// authentication reports false, the handler is removed so it can't fire later.
	/// </summary>
	private static void AuthAndSwitch()
	{
		GameServices.PlayerAuthdEvent += new Action(MultiplayerController.PlayerAuthenticated);
		bool flag = GameServices.AuthenticatePlayer(false);
		if (!flag)
		{
			GameServices.PlayerAuthdEvent -= new Action(MultiplayerController.PlayerAuthenticated);
		}
	}

	/// <summary>
	/// Unsubscribes itself first, so one successful sign-in triggers one switch.
	/// </summary>
	private static void PlayerAuthenticated()
	{
		GameServices.PlayerAuthdEvent -= new Action(MultiplayerController.PlayerAuthenticated);
		MultiplayerController.ContinueSwitchToMultiplayer();
	}

	/// <summary>
	/// Only the five listed variants can be multiplayer races, and only when the general checks
	/// below also pass.
	/// </summary>
	public static bool CanUseMultiplayer(RaceVariant raceVariant)
	{
		bool flag;
		switch (raceVariant)
		{
		case RaceVariant.Influence:
		case RaceVariant.Zone:
		case RaceVariant.Modified:
		case RaceVariant.Limited:
		case RaceVariant.Master:
			flag = true;
			break;
		default:
			flag = false;
			break;
		}
		return flag && MultiplayerController.CanUseMultiplayer();
	}

	public static bool CanUseMultiplayer()
	{
		bool flag = Connectivity.IsInternetConnected();
		// A race already in progress as multiplayer stays allowed even if the connection or
		// sign-in is lost mid-race.
		return (flag && GameServices.IsPlayerAuthenticated() && !MultiplayerController.lostConnectionInThisSession && TutorialManager.Instance.IsDone() && MultiplayerController.multiplayerEnabled) || MultiplayerController.IsInMultiplayerRace;
	}

	/// <summary>
	/// Boards with saved data are skipped unless forced. While another board is loading, the
	/// request is queued once, and duplicates are dropped.
	/// </summary>
	private static void GetPlayerScore(LeaderboardID leaderboardId, bool forceReload = false)
	{
		if (MultiplayerPlayerData.HasSavedData(leaderboardId) && !forceReload)
		{
			return;
		}
		if (MultiplayerController.isDataLoading)
		{
			if (!MultiplayerController.pendingLeaderboards.Contains(leaderboardId))
			{
				MultiplayerController.pendingLeaderboards.Add(leaderboardId);
			}
			return;
		}
		MultiplayerController.isDataLoading = true;
		MultiplayerController.currentLoadingLeaderboardId = leaderboardId;
		// The board being loaded is remembered in currentLoadingLeaderboardId, because the
		// callbacks that follow use it to decide where results are stored.
		GameServices.GetPlayerScore(GameServicesIds.leaderboardIDMap[leaderboardId], new Action<LeaderboardScoreData>(MultiplayerController.PlayerScoreLoadFinished));
	}

	/// <summary>
	/// A valid result with the player's own score goes on to a centered score fetch. Anything else
	/// is handled as a failure using the status text.
	/// </summary>
	private static void PlayerScoreLoadFinished(LeaderboardScoreData leaderboardScoreData)
	{
		if (leaderboardScoreData.Valid && leaderboardScoreData.PlayerScore != null)
		{
			GameServicesScore gameServicesScore = new GameServicesScore(leaderboardScoreData.PlayerScore);
			gameServicesScore.profile = MultiplayerController.playerProfile;
			MultiplayerController.instance.PlayerScoreLoadSuccess(gameServicesScore);
		}
		else
		{
			MultiplayerController.instance.PlayerScoreLoadFailure(leaderboardScoreData.Id, leaderboardScoreData.Status.ToString());
		}
	}

	/// <summary>
	/// Stores the player's score for this board, then fetches the scores around the player's
	/// position.
	/// </summary>
	private void PlayerScoreLoadSuccess(GameServicesScore loadedPlayerScore)
	{
		MultiplayerController.playerScore = loadedPlayerScore;
		MultiplayerPlayerData.AddCurrentPlayerData(MultiplayerController.currentLoadingLeaderboardId, MultiplayerController.playerScore);
		this.GetCenteredScores(GameServicesIds.leaderboardIDMap[MultiplayerController.currentLoadingLeaderboardId]);
	}

	private void PlayerScoreLoadFailure(string leaderboardId, string error)
	{
		// These two statuses mean the board answered but the player has no score on it, so the top
		// of the board is loaded instead. Any other status abandons this board and moves on to the
		// next queued one.
		if (error.Equals("STATUS_NETWORK_ERROR_NO_DATA") || error.Equals("STATUS_OK"))
		{
			this.GetTopScores(leaderboardId);
		}
		else
		{
			this.UpdatePendingLeaderboardsList();
		}
	}

	private void ScoresLoaded(List<GameServicesScore> scores)
	{
		this.InitLoadedScores(scores, false);
	}

	public void InitLoadedScores(List<GameServicesScore> scores, bool isFromCache = false)
	{
		// A list whose first entry is ranked below the top is reversed. For example, ranks 12, 11,
		// 10 become 10, 11, 12.
		if (scores.Count > 0 && scores[0].rank > 1)
		{
			scores.Reverse();
		}
		int num = 0;
		if (MultiplayerController.playerScore != null)
		{
			num = scores.FindIndex((GameServicesScore x) => x.userId == MultiplayerController.playerProfile.id);
			// The player's own entry is removed wherever it is, so they never race themselves.
			if (num >= 0)
			{
				scores.RemoveAt(num);
			}
		}
		// The start position is half the remaining count plus the player's former index, or minus
		// 1 if the player wasn't found. For example, 11 scores with the player at index 3 leave
		// 10, and 10 / 2 + 3 = 8. It falls back to 0 when it would run past the end or no extra
		// pages have been requested.
		int num2 = scores.Count / 2 + num;
		if (num2 >= scores.Count || MultiplayerController.LoadScoresInterations == 0)
		{
			num2 = 0;
		}
		// Cached lists are already stored, so only fresh results are added again.
		if (!isFromCache)
		{
			MultiplayerPlayerData.AddData(MultiplayerController.currentLoadingLeaderboardId, scores);
		}
		// Only boards whose ID name lacks "Half" set a tier's start position and rebuild the
		// ranking opponents.
		if (!MultiplayerController.currentLoadingLeaderboardId.ToString().Contains("Half"))
		{
			MultiplayerController.loadedLeaderboards = (int)MultiplayerController.currentLoadingLeaderboardId;
			if (MultiplayerController.loadedLeaderboards < MultiplayerController.startPos.Length)
			{
				// loadedLeaderboards is the tier of the quarter-mile board just loaded (Tier1BestTime
				// is 1), so it is the 1-based tier slot here; startPos[0] is never written this way.
				MultiplayerController.startPos[MultiplayerController.loadedLeaderboards] = num2;
				this.SetRankingOpponents();
			}
		}
		// Advances the queue before refreshing the map, so the next request starts even if the map
		// refresh below throws.
		this.UpdatePendingLeaderboardsList();
		// Map items are refreshed only for fresh data in the menu scene, and only for the tier
		// just loaded; the 1-based tier becomes a 0-based index.
		if (!isFromCache && MultiplayerController.IsInMenu() && MultiplayerController.loadedLeaderboards > 0)
		{
			MapTier[] tiers = MenuControl.instance.mapPane.tiers;
			if (tiers.Length >= MultiplayerController.loadedLeaderboards)
			{
				RaceMapItem[] componentsInChildren = tiers[MultiplayerController.loadedLeaderboards - 1].itemsAnchor.GetComponentsInChildren<RaceMapItem>();
				foreach (RaceMapItem raceMapItem in componentsInChildren)
				{
					raceMapItem.CheckMultiplayerLoadStatus(MultiplayerController.loadedLeaderboards);
				}
			}
		}
	}

	private static bool IsInMenu()
	{
		return SceneManager.GetActiveScene().name == "Menu";
	}

	/// <summary>
	/// Ends the current load by dropping it from the queue, clearing the in-flight flag and
	/// resetting the current ID. It then starts the head of the queue with the same forcing mode,
	/// or ends forcing when nothing is left.
	/// </summary>
	private void UpdatePendingLeaderboardsList()
	{
		if (MultiplayerController.pendingLeaderboards == null)
		{
			return;
		}
		if (MultiplayerController.pendingLeaderboards.Contains(MultiplayerController.currentLoadingLeaderboardId))
		{
			MultiplayerController.pendingLeaderboards.Remove(MultiplayerController.currentLoadingLeaderboardId);
		}
		MultiplayerController.isDataLoading = false;
		MultiplayerController.currentLoadingLeaderboardId = LeaderboardID.empty_id;
		if (MultiplayerController.pendingLeaderboards.Count > 0)
		{
			MultiplayerController.GetPlayerScore(MultiplayerController.pendingLeaderboards[0], MultiplayerController.isForcingReload);
		}
		else
		{
			MultiplayerController.isForcingReload = false;
		}
	}

	private void GetTopScores(string leaderboardId)
	{
		base.StartCoroutine(this.GetScores(leaderboardId, false, MultiplayerController.loadScoresInterations, LeaderboardPlayerAggregator.Direction.Next));
	}

	private void GetCenteredScores(string leaderboardId)
	{
		base.StartCoroutine(this.GetScores(leaderboardId, true, MultiplayerController.loadScoresInterations, LeaderboardPlayerAggregator.Direction.Prev));
	}

	/// <summary>
	/// Drives the aggregator with frame time every frame until it completes, then passes its scores
	/// on as a fresh, uncached list.
	/// </summary>
	private IEnumerator GetScores(string leaderboardId, bool centered, int iterations, LeaderboardPlayerAggregator.Direction dir)
	{
		LeaderboardPlayerAggregator aggregator = new LeaderboardPlayerAggregator();
		aggregator.GetScores(leaderboardId, centered, iterations, dir);
		while (!aggregator.IsCompleted)
		{
			aggregator.Tick(Time.deltaTime);
			yield return null;
		}
		this.ScoresLoaded(aggregator.scores);
		yield break;
	}

	/// <summary>
	/// Builds one TimeSource per tier from the 0-based game data, and the entry for index i
	/// describes tier i + 1.
	/// </summary>
	private void InitTimeSource()
	{
		int tierCount = RaceManager.Instance.TierCount;
		this.timeSource = new MultiplayerController.TimeSource[tierCount];
		for (int i = 0; i < tierCount; i++)
		{
			this.timeSource[i] = new MultiplayerController.TimeSource(i);
		}
	}

	/// <summary>
	/// Ignored while offline or while a forced reload is still draining. A forced reload also
	/// requests one more page, up to 5, unless lockDataIncrease is set.
	/// </summary>
	public static void GetAllDataForTier(bool forceReload = false, bool lockDataIncrease = false)
	{
		if (MultiplayerController.isForcingReload || !Connectivity.IsInternetConnected())
		{
			return;
		}
		MultiplayerController.isForcingReload = forceReload;
		if (forceReload && !lockDataIncrease)
		{
			MultiplayerController.LoadScoresInterations++;
		}
		int clampedUnlockedTier = RaceManager.Instance.ClampedUnlockedTier;
		// Tier 1 is always requested, and tiers 2 to 5 only when unlocked. The first call starts
		// loading and the rest queue behind it.
		MultiplayerController.GetPlayerScore(LeaderboardID.Tier1BestTime, forceReload);
		if (clampedUnlockedTier >= 2)
		{
			MultiplayerController.GetPlayerScore(LeaderboardID.Tier2BestTime, forceReload);
		}
		if (clampedUnlockedTier >= 3)
		{
			MultiplayerController.GetPlayerScore(LeaderboardID.Tier3BestTime, forceReload);
		}
		if (clampedUnlockedTier >= 4)
		{
			MultiplayerController.GetPlayerScore(LeaderboardID.Tier4BestTime, forceReload);
		}
		if (clampedUnlockedTier >= 5)
		{
			MultiplayerController.GetPlayerScore(LeaderboardID.Tier5BestTime, forceReload);
		}
	}

	/// <summary>
	/// With no opponent, nothing changes and no race starts. Otherwise the race keeps its existing
	/// opponent car but takes the leaderboard player's name and profile.
	/// </summary>
	private static void CreateMultiplayerRace(int tier, int refTime, Opponent multiOp, RaceData raceData)
	{
		if (multiOp == null)
		{
			return;
		}
		MultiplayerController.nextUsedOpponent = multiOp;
		RaceData raceData2 = raceData;
		Opponent opponent = raceData2.opponent;
		opponent.name = multiOp.name;
		opponent.mpProfile = multiOp.mpProfile;
		// Simulates a quarter-mile run on a clone of the opponent's car parameters to find the
		// engine multiplier percentage that matches refTime.
		GameSimulator gameSimulator = new GameSimulator();
		gameSimulator.Setup(opponent.carParams.Clone(), RaceDistance.Quarter, raceData.DifficultyRating);
		int baseEngineMultPercent = gameSimulator.FindBestEngineMult(refTime);
		opponent.baseEngineMultPercent = baseEngineMultPercent;
		MultiplayerController.instance.currentOpponent = new MultiplayerRacer(multiOp.mpProfile, opponent.carParams.id);
		MultiplayerController.instance.currentPlayer = new MultiplayerRacer(MultiplayerController.playerProfile, CarManager.Instance.CurrentPlayerCarId);
		// These values are set on the opponent's car parameters before the race starts.
		raceData2.opponent.carParams.decalId = "random";
		raceData2.opponent.carParams.colorId = -1;
		MultiplayerController.instance.RefreshOpponentAvatar(opponent);
		MenuControl.instance.GoRace(raceData2);
	}

	/// <summary>
	/// Ranking races use the opponent prepared by SetRankingOpponents for this tier and the group's
	/// current step. The reference time is the Influence target time at that step, from raceTimes
	/// slot 0.
	/// </summary>
	private void InfluenceGoRace(RaceData raceData)
	{
		int tier = raceData.Tier;
		InfluenceRaceGroup influenceRaceGroup = RaceManager.Instance.GetTierData(tier).influenceRaceGroup;
		int currentStep = influenceRaceGroup.CurrentStep;
		int num = currentStep;
		int refTime = this.timeSource[tier - 1].raceTimes[0].targetTimes[num];
		Opponent opponent = null;
		// In the editor no leaderboard opponent is looked up, so CreateMultiplayerRace returns
		// without starting a race.
		if (!Application.isEditor)
		{
			int index = num;
			opponent = MultiplayerPlayerData.rankingOpponents[tier, index];
		}
		MultiplayerController.CreateMultiplayerRace(tier, refTime, opponent, raceData);
	}

	/// <summary>
	/// Picks a leaderboard position from the tier's start plus 0 to 9, then derives the reference
	/// time from the zone rank's target time plus a random offset.
	/// </summary>
	private void StreetGoRace(RaceData raceData)
	{
		int tier = raceData.Tier;
		bool isHalfMile = false;
		int step = MultiplayerController.startPos[tier] + this.GetRandomNumber(10, null);
		int num = 0;
		Opponent opponent = null;
		if (!Application.isEditor)
		{
			opponent = MultiplayerPlayerData.OpponentFromScorePosition(step, MultiplayerController.GetLeaderboardIdForTier(tier, isHalfMile), false);
		}
		// The offset runs from minus targetTimesModMinus up to, but not including,
		// targetTimesModPlus, because the integer Random.Range excludes its maximum.
		int num2 = -1 * this.timeSource[tier - 1].raceTimes[1].targetTimesModMinus[0];
		int num3 = this.timeSource[tier - 1].raceTimes[1].targetTimesModPlus[0];
		switch (RaceManager.Instance.GetTierData(tier).zoneRaceGroup.Rank)
		{
		case ZoneRaceData.Rank.Rookie:
			num = this.timeSource[tier - 1].raceTimes[1].targetTimes[0];
			break;
		case ZoneRaceData.Rank.Amateur:
			// Amateur rank looks the opponent up again, at the same position, with the half-mile
			// flag set.
			if (!Application.isEditor)
			{
				isHalfMile = true;
				opponent = MultiplayerPlayerData.OpponentFromScorePosition(step, MultiplayerController.GetLeaderboardIdForTier(tier, isHalfMile), false);
			}
			num = this.timeSource[tier - 1].raceTimes[1].targetTimes[1];
			num2 = -1 * this.timeSource[tier - 1].raceTimes[1].targetTimesModMinus[1];
			num3 = this.timeSource[tier - 1].raceTimes[1].targetTimesModPlus[1];
			break;
		case ZoneRaceData.Rank.Pro:
			num = this.timeSource[tier - 1].raceTimes[1].targetTimes[2];
			num2 = -1 * this.timeSource[tier - 1].raceTimes[1].targetTimesModMinus[2];
			num3 = this.timeSource[tier - 1].raceTimes[1].targetTimesModPlus[2];
			break;
		}
		// For example, a target of 1200 with a minus of 30 and a plus of 20 gives an offset from
		// -30 to 19, so the reference time falls between 1170 and 1219.
		int num4 = UnityEngine.Random.Range(num2, num3);
		num += num4;
		Opponent opponent2 = opponent;
		MultiplayerController.CreateMultiplayerRace(tier, num, opponent2, raceData);
	}

	/// <summary>
	/// Draws from 0 to interval - 1 without repeating values already in the given list. The list is
	/// replaced once it is full or null. With no list passed, each call simply returns a uniform
	/// draw.
	/// </summary>
	private int GetRandomNumber(int interval = 10, List<int> targetList = null)
	{
		int num = interval;
		List<int> list = targetList;
		if (list == null || list.Count >= num)
		{
			list = new List<int>();
		}
		int num2;
		do
		{
			num2 = UnityEngine.Random.Range(0, num);
		}
		while (list.Count >= num || list.Contains(num2));
		list.Add(num2);
		return num2;
	}

	/// <summary>
	/// The position starts at the tier's start plus the current step and is then drawn up to
	/// MaxStep, with MaxStep excluded. The reference time comes from raceTimes slot 3, which
	/// TimeSource fills from the limited race group.
	/// </summary>
	private void LimitedGoRace(RaceData raceData)
	{
		int tier = raceData.Tier;
		bool isHalfMile = false;
		LimitedRaceGroup limitedRaceGroup = RaceManager.Instance.GetTierData(tier).limitedRaceGroup;
		int currentStep = limitedRaceGroup.CurrentStep;
		int num = currentStep;
		int num2 = MultiplayerController.startPos[tier] + num;
		num2 = UnityEngine.Random.Range(num2, limitedRaceGroup.MaxStep);
		int refTime = this.timeSource[tier - 1].raceTimes[3].targetTimes[num];
		Opponent opponent = null;
		if (!Application.isEditor)
		{
			opponent = MultiplayerPlayerData.OpponentFromScorePosition(num2, MultiplayerController.GetLeaderboardIdForTier(tier, isHalfMile), false);
		}
		MultiplayerController.CreateMultiplayerRace(tier, refTime, opponent, raceData);
	}

	private void ModifiedRaceGo(RaceData raceData)
	{
		int tier = raceData.Tier;
		bool isHalfMile = false;
		ModifiedRaceGroup modifiedRaceGroup = RaceManager.Instance.GetTierData(tier).modifiedGroup;
		int currentStep = modifiedRaceGroup.CurrentStep;
		int num = currentStep;
		int step = MultiplayerController.startPos[tier] + num;
		// raceTimes slot 2 is filled from the modified group, despite its LimitedRace mode name.
		int refTime = this.timeSource[tier - 1].raceTimes[2].targetTimes[num];
		Opponent opponent = null;
		if (!Application.isEditor)
		{
			opponent = MultiplayerPlayerData.OpponentFromScorePosition(step, MultiplayerController.GetLeaderboardIdForTier(tier, isHalfMile), false);
		}
		MultiplayerController.CreateMultiplayerRace(tier, refTime, opponent, raceData);
	}

	/// <summary>
	/// Same scheme as ModifiedRaceGo, using the master group's step and raceTimes slot 4.
	/// </summary>
	private void MasterRaceGo(RaceData raceData)
	{
		int tier = raceData.Tier;
		bool isHalfMile = false;
		MasterRaceGroup masterRaceGroup = RaceManager.Instance.GetTierData(tier).masterRaceGroup;
		int currentStep = masterRaceGroup.CurrentStep;
		int num = currentStep;
		int step = MultiplayerController.startPos[tier] + num;
		int refTime = this.timeSource[tier - 1].raceTimes[4].targetTimes[num];
		Opponent opponent = null;
		if (!Application.isEditor)
		{
			opponent = MultiplayerPlayerData.OpponentFromScorePosition(step, MultiplayerController.GetLeaderboardIdForTier(tier, isHalfMile), false);
		}
		MultiplayerController.CreateMultiplayerRace(tier, refTime, opponent, raceData);
	}

	/// <summary>
	/// Tiers outside 1 to 5 fall back to the tier 1 board. The half-mile flag plays no part in the
	/// result.
	/// </summary>
	private static LeaderboardID GetLeaderboardIdForTier(int tier, bool isHalfMile)
	{
		LeaderboardID result = LeaderboardID.Tier1BestTime;
		switch (tier)
		{
		case 1:
			result = LeaderboardID.Tier1BestTime;
			break;
		case 2:
			result = LeaderboardID.Tier2BestTime;
			break;
		case 3:
			result = LeaderboardID.Tier3BestTime;
			break;
		case 4:
			result = LeaderboardID.Tier4BestTime;
			break;
		case 5:
			result = LeaderboardID.Tier5BestTime;
			break;
		}
		return result;
	}

	/// <summary>
	/// True means the variant is handled here, not that a race began; the race may still be skipped
	/// when no opponent is found. Each handler works on a clone, so the caller's RaceData keeps its
	/// own values.
	/// </summary>
	public static bool GoRaceMultiplayer(RaceData raceData)
	{
		bool flag = false;
		MultiplayerController.nextUsedOpponent = null;
		switch (raceData.Variant)
		{
		case RaceVariant.Influence:
		{
			RaceData raceData2 = raceData.Clone();
			MultiplayerController.instance.InfluenceGoRace(raceData2);
			flag = true;
			break;
		}
		case RaceVariant.Zone:
		{
			RaceData raceData3 = raceData.Clone();
			// The Zone clone's opponent is replaced with the one returned by GetOpponent before
			// the street race setup.
			Opponent opponent = raceData.GetOpponent();
			raceData3.opponent = opponent;
			MultiplayerController.instance.StreetGoRace(raceData3);
			flag = true;
			break;
		}
		case RaceVariant.Modified:
		{
			RaceData raceData4 = raceData.Clone();
			MultiplayerController.instance.ModifiedRaceGo(raceData4);
			flag = true;
			break;
		}
		case RaceVariant.Limited:
		{
			RaceData raceData5 = raceData.Clone();
			MultiplayerController.instance.LimitedGoRace(raceData5);
			flag = true;
			break;
		}
		case RaceVariant.Master:
		{
			RaceData raceData6 = raceData.Clone();
			MultiplayerController.instance.MasterRaceGo(raceData6);
			flag = true;
			break;
		}
		default:
			flag = false;
			break;
		}
		return flag;
	}

	private void DebugLoadLeaderboards()
	{
		MonoBehExtensions.StartCoroutine(this, new MonoBehExtensions.CoroutineTask(this.DebugLoadLd));
	}

	/// <summary>
	/// After 10 seconds, marks one more tier as loaded every 10 seconds and refreshes that tier's
	/// map items.
	/// </summary>
	private IEnumerator DebugLoadLd()
	{
		yield return new WaitForSeconds(10f);
		while (MultiplayerController.loadedLeaderboards <= 5)
		{
			MultiplayerController.loadedLeaderboards++;
			RaceMapItem[] items = MenuControl.instance.mapPane.tiers[MultiplayerController.loadedLeaderboards - 1].itemsAnchor.GetComponentsInChildren<RaceMapItem>();
			foreach (RaceMapItem item in items)
			{
				item.CheckMultiplayerLoadStatus(MultiplayerController.loadedLeaderboards);
			}
			yield return new WaitForSeconds(10f);
		}
		yield break;
	}

	/// <summary>
	/// A false pauseStatus means the app has resumed. The switch back is then tried unless the
	/// player declined multiplayer or it currently can't be used.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && !MultiplayerController.DeclinedMultiplayer && MultiplayerController.CanUseMultiplayer())
		{
			MultiplayerController.SwitchBackToMultiplayer();
		}
	}

	/// <summary>
	/// Fills 24 opponents for each unlocked tier from 1 upward; row 0 of rankingOpponents is not
	/// written. Tier 1 takes random positions from 0 to 9, and higher tiers take positions 0 to 23
	/// in order.
	/// </summary>
	public void SetRankingOpponents()
	{
		int num = 24;
		if (MultiplayerPlayerData.rankingOpponents != null && MultiplayerPlayerData.rankingOpponents.Length > 0)
		{
			int clampedUnlockedTier = RaceManager.Instance.ClampedUnlockedTier;
			int i = 1;
			while (i <= clampedUnlockedTier)
			{
				bool flag = i == 1;
				for (int j = 0; j < num; j++)
				{
					// For tier 1, the 24 draws come as two full shuffles of 0 to 9 and then four
					// more, because the used list resets after ten.
					int step = (!flag) ? j : this.GetRandomNumberTest();
					MultiplayerPlayerData.rankingOpponents[i, j] = MultiplayerPlayerData.OpponentFromScorePosition(step, MultiplayerController.GetLeaderboardIdForTier(i, false), true);
				}
				i++;
			}
		}
	}

	/// <summary>
	/// Returns 0 to 9 without repeats within a round. After ten values the list is replaced and a
	/// new round begins.
	/// </summary>
	private int GetRandomNumberTest()
	{
		int num = 10;
		if (this.rankingRacePos == null || this.rankingRacePos.Count >= num)
		{
			this.rankingRacePos = new List<int>();
		}
		int num2;
		do
		{
			num2 = UnityEngine.Random.Range(0, num);
		}
		while (this.rankingRacePos.Count >= num || this.rankingRacePos.Contains(num2));
		this.rankingRacePos.Add(num2);
		return num2;
	}

	/// <summary>
	/// Per-tier copy of every race group's target times, taken from GameData when the object is
	/// built.
	/// </summary>
	[Serializable]
	public class TimeSource
	{
		public MultiplayerController.TimeSource.MultiplayerRaceTime[] raceTimes;

		public int tier;

		public TimeSource(int tier)
		{
			// Stored 1-based, while the constructor argument is the 0-based index into
			// GameData.instance.raceTiers.
			this.tier = tier + 1;
			// The five slots follow the calls below. Slot 2 holds the modified group and slot 3
			// the limited group, as SetTargetTimes shows, so the mode names for those slots don't
			// match their contents.
			this.raceTimes = new MultiplayerController.TimeSource.MultiplayerRaceTime[5];
			this.Setup(MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.RankingRace, tier, 0);
			this.Setup(MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.StreetRace, tier, 1);
			this.Setup(MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.LimitedRace, tier, 2);
			this.Setup(MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.SponsorRace, tier, 3);
			this.Setup(MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.MasterRace, tier, 4);
		}

		public void Setup(MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode raceMode, int tier, int propindex)
		{
			this.raceTimes[propindex] = new MultiplayerController.TimeSource.MultiplayerRaceTime(raceMode, GameData.instance.raceTiers[tier]);
		}

		[Serializable]
		public class MultiplayerRaceTime
		{
			public MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode raceMode;

			public int[] targetTimes;

			public int[] targetTimesModMinus;

			public int[] targetTimesModPlus;

			public MultiplayerRaceTime(MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode raceMode, RaceTier raceTier)
			{
				this.raceMode = raceMode;
				this.SetTargetTimes(raceMode, raceTier);
			}

			/// <summary>
			/// Copies each race's target time in array order. Only StreetRace also fills the minus
			/// and plus arrays, leaving them null for the other modes. An unknown mode leaves every
			/// array null.
			/// </summary>
			private void SetTargetTimes(MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode raceMode, RaceTier raceTier)
			{
				int num = 0;
				switch (raceMode)
				{
				case MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.RankingRace:
				{
					this.targetTimes = new int[raceTier.influenceRaceGroup.races.Length];
					InfluenceRaceData[] races = raceTier.influenceRaceGroup.races;
					foreach (InfluenceRaceData influenceRaceData in races)
					{
						this.targetTimes[num] = influenceRaceData.targetTime;
						num++;
					}
					break;
				}
				case MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.StreetRace:
				{
					// All three arrays are sized to the zone race count, so one index reads
					// matching values, as StreetGoRace does.
					this.targetTimes = new int[raceTier.zoneRaceGroup.races.Length];
					this.targetTimesModMinus = new int[raceTier.zoneRaceGroup.races.Length];
					this.targetTimesModPlus = new int[raceTier.zoneRaceGroup.races.Length];
					ZoneRaceData[] races2 = raceTier.zoneRaceGroup.races;
					foreach (ZoneRaceData zoneRaceData in races2)
					{
						this.targetTimes[num] = zoneRaceData.targetTime;
						this.targetTimesModMinus[num] = zoneRaceData.targetTimeModMinus;
						this.targetTimesModPlus[num] = zoneRaceData.targetTimeModPlus;
						num++;
					}
					break;
				}
				case MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.LimitedRace:
				{
					this.targetTimes = new int[raceTier.modifiedGroup.races.Length];
					ModifiedRaceData[] races3 = raceTier.modifiedGroup.races;
					foreach (ModifiedRaceData modifiedRaceData in races3)
					{
						this.targetTimes[num] = modifiedRaceData.targetTime;
						num++;
					}
					break;
				}
				case MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.SponsorRace:
				{
					this.targetTimes = new int[raceTier.limitedRaceGroup.races.Length];
					LimitedRaceData[] races4 = raceTier.limitedRaceGroup.races;
					foreach (LimitedRaceData limitedRaceData in races4)
					{
						this.targetTimes[num] = limitedRaceData.targetTime;
						num++;
					}
					break;
				}
				case MultiplayerController.TimeSource.MultiplayerRaceTime.RaceMode.MasterRace:
				{
					this.targetTimes = new int[raceTier.masterRaceGroup.races.Length];
					MasterRaceData[] races5 = raceTier.masterRaceGroup.races;
					foreach (MasterRaceData masterRaceData in races5)
					{
						this.targetTimes[num] = masterRaceData.targetTime;
						num++;
					}
					break;
				}
				default:
					break;
				}
			}

			public enum RaceMode
			{
				RankingRace,
				StreetRace,
				LimitedRace,
				SponsorRace,
				MasterRace
			}
		}
	}
}
