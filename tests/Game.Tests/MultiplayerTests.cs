/*
 * Checks how leaderboard scores become multiplayer opponents. MultiplayerPlayerData stores scores
 * per board in PlayerPrefs as pipe-separated records, restores them and hands out opponents not
 * yet used. MultiplayerController gates multiplayer, loads the boards once switched on, refreshes
 * them over time and races one of the opponents. Fresh gives the involved statics a new launch,
 * loads the start scene, inits the data and sizes startPos by tier count plus one; TurnOn then
 * starts the private load by reflection. Step here advances in 0.5 s frames, so long waits take
 * few frames.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MultiplayerTests {
    const LeaderboardID Board = LeaderboardID.Tier1BestTime;
    const LeaderboardID Board2 = LeaderboardID.Tier2BestTime;

    static void Fresh() {
        TestSetup.NewLaunch(typeof(MultiplayerController), typeof(MultiplayerPlayerData), typeof(GameServices), typeof(Connectivity));
        EngineHost.Reset();
        GameAssets.RegisterAll();
        SceneManager.LoadScene(GameAssets.StartScene);
        EngineHost.Step(0.02f);
        EngineHost.Step(0.02f);
        MultiplayerPlayerData.Init();
        // startPos has TierCount + 1 slots, and the controller test reads slot 2 for the tier 2
        // board.
        MultiplayerController.startPos = new int[RaceManager.Instance.TierCount + 1];
    }

    // What the game runs once the server's switch turns multiplayer on.
    static void TurnOn() {
        // Sets the private static flag and runs the private ContinueLoad coroutine on the live
        // controller. Invoke returns the IEnumerator, which only advances as frames are stepped.
        typeof(MultiplayerController).GetField("multiplayerEnabled", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        MultiplayerController mc = MultiplayerController.instance;
        mc.StartCoroutine((IEnumerator)typeof(MultiplayerController).GetMethod("ContinueLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mc, null));
    }

    static GameServicesScore Score(string name, int rank, string avatar = "") {
        // Both userId and the profile id are the lower-cased name, which matches the last field of
        // each saved record.
        return new GameServicesScore { userId = name.ToLower(), rank = rank, profile = new GameServicesUserProfile(name, name.ToLower(), avatar) };
    }

    static void SignIn(string name) {
        // Allows the sign-in and authenticates, so later ReportScore calls are credited to this
        // player.
        Social.AllowSignIn(name, name.ToLower());
        Social.localUser.Authenticate(null);
    }

    static void Step(float seconds) {
        // The frames are 0.5 s long, which float adds exactly, so Step(147) runs 294 frames.
        for (float t = 0; t < seconds; t += 0.5f) EngineHost.Step(0.5f);
    }

    [Fact]
    public void PlayerDataStoresSavesRestoresAndHandsOutUnusedOpponents() {
        Fresh();
        MultiplayerPlayerData.AddData(Board, new List<GameServicesScore>());
        // An empty board yields no opponent at position 0.
        Assert.Null(MultiplayerPlayerData.OpponentFromScorePosition(0, Board));
        MultiplayerPlayerData.AddData(Board, new List<GameServicesScore> { Score("X", 1), Score("Y", 2) });
        // Marking x as used makes position 0 skip X and return Y.
        MultiplayerPlayerData.MarkOpponentAsUsed(new Opponent { mpProfile = new GameServicesUserProfile("", "x", "") });
        Assert.Equal("Y", MultiplayerPlayerData.OpponentFromScorePosition(0, Board).name);
        MultiplayerController.playerProfile = new GameServicesUserProfile("Me", "me", "");
        MultiplayerPlayerData.AddCurrentPlayerData(Board, Score("Me", 3));
        MultiplayerPlayerData.AddData(Board, new List<GameServicesScore> { Score("C", 4), Score("A", 1), Score("D", 5), Score("B", 2, "http://x/b.png") });
        // The saved record keeps input order. Each entry holds name, avatar or [none], rank and
        // userId, each followed by a pipe.
        Assert.Equal("C|[none]|4|c|A|[none]|1|a|D|[none]|5|d|B|http://x/b.png|2|b|", PlayerPrefs.GetString("Tier1BestTime"));
        Assert.True(MultiplayerPlayerData.HasSavedData(Board));
        Assert.True(MultiplayerPlayerData.HasSavedData(LeaderboardID.empty_id));
        Assert.False(MultiplayerPlayerData.HasSavedData(LeaderboardID.Tier2BestTime));
        MultiplayerPlayerData.AddData(LeaderboardID.Tier2BestTime, new List<GameServicesScore>());

        MultiplayerPlayerData.Init();
        // Init followed by CheckSavedData restores the player score and the opponents, which are
        // now read by rank: position 0 is A, and position 1 is B with its avatar kept.
        MultiplayerPlayerData.CheckSavedData();
        Assert.Equal("me", MultiplayerController.playerScore.userId);
        Assert.Equal(3, MultiplayerController.playerScore.rank);
        Assert.Equal("A", MultiplayerPlayerData.OpponentFromScorePosition(0, Board).name);
        Opponent b = MultiplayerPlayerData.OpponentFromScorePosition(1, Board);
        Assert.Equal("http://x/b.png", b.mpProfile.AvatarURL);

        foreach (string used in new[] { "a", "b", "c" }) {
            MultiplayerPlayerData.MarkOpponentAsUsed(new Opponent { mpProfile = new GameServicesUserProfile("", used, "") });
        }
        // With a, b and c used, the third argument still returns A at position 0. Without it,
        // every call gives D, the only unused entry, even at position 40, past the four entries.
        Assert.Equal("A", MultiplayerPlayerData.OpponentFromScorePosition(0, Board, true).name);
        for (int i = 0; i < 10; i++) {
            Assert.Equal("D", MultiplayerPlayerData.OpponentFromScorePosition(0, Board).name);
            Assert.Equal("D", MultiplayerPlayerData.OpponentFromScorePosition(40, Board).name);
        }
    }

    [Fact]
    public void ControllerStaysOffAndInitsRestoredScores() {
        Fresh();
        SignIn("Me");
        TutorialManager.Instance.Step = TutorialStep.Done;
        // While multiplayer is off, no variant may use it. During a multiplayer race, Master is
        // allowed and Boss isn't.
        foreach (RaceVariant v in System.Enum.GetValues(typeof(RaceVariant))) {
            Assert.False(MultiplayerController.CanUseMultiplayer(v));
        }
        MultiplayerController.IsInMultiplayerRace = true;
        Assert.True(MultiplayerController.CanUseMultiplayer(RaceVariant.Master));
        Assert.False(MultiplayerController.CanUseMultiplayer(RaceVariant.Boss));
        MultiplayerController.IsInMultiplayerRace = false;

        var board = new List<GameServicesScore>();
        // The board has ten ranks with the player at 5. Restoring it gives 2 loaded boards and
        // start position 8, which is 9 / 2 + 4.
        for (int rank = 10; rank >= 1; rank--) board.Add(rank == 5 ? Score("Me", 5) : Score("P" + rank, rank));
        MultiplayerPlayerData.AddData(Board2, board);
        MultiplayerPlayerData.AddCurrentPlayerData(Board2, Score("Me", 5));
        MultiplayerPlayerData.Init();
        MultiplayerController.playerProfile = GameServices.GetLocalPlayerProfile();
        MultiplayerPlayerData.CheckSavedData();

        Assert.Equal(2, MultiplayerController.loadedLeaderboards);
        Assert.Equal(9 / 2 + 4, MultiplayerController.startPos[2]);
        // Positions past the player skip its rank, so 3 gives P4 and 4 gives P6.
        Assert.Equal("P4", MultiplayerPlayerData.OpponentFromScorePosition(3, Board2, true).name);
        Assert.Equal("P6", MultiplayerPlayerData.OpponentFromScorePosition(4, Board2, true).name);
        // All 24 ranking slots in row 1 are filled from this board's users.
        for (int i = 0; i < 24; i++) {
            Assert.Contains(board, s => s.userId == MultiplayerPlayerData.rankingOpponents[1, i].mpProfile.id);
        }
    }

    [Fact]
    public void MultiplayerOnLoadsBoardsRefreshesAndRacesBoardOpponents() {
        Fresh();
        SignIn("Ada Walkers");
        // Two scores are reported on tier1_best_time, one by another player. After TurnOn and 1 s,
        // the player's own score and the other entry are saved under separate keys, and the
        // refresher sits under the persistent anchor.
        Social.ReportScore(12000, "tier1_best_time", null);
        SignIn("Me");
        Social.ReportScore(12500, "tier1_best_time", null);
        TurnOn();
        Step(1);
        Assert.Equal("Me|[none]|2|me|", PlayerPrefs.GetString("PLTier1BestTime"));
        Assert.Equal("Ada Walkers|[none]|1|ada walkers|", PlayerPrefs.GetString("Tier1BestTime"));
        Assert.Equal(PersistentAnchor.Get(), MultiplayerDataRefresher.instance.transform.parent);
        // The load fills the ranking opponents; one is cleared to see the ranking refresh fill it again.
        Assert.Equal("Ada Walkers", MultiplayerPlayerData.rankingOpponents[1, 0].name);
        MultiplayerPlayerData.rankingOpponents[1, 0] = null;

        // The refresh loops start while the tutorial runs, so they check again only after 30 s.
        TutorialManager.Instance.Step = TutorialStep.Done;
        SignIn("Ace Walkers");
        Social.ReportScore(11000, "tier1_best_time", null);
        SignIn("Me");
        // Counting from TurnOn, the cleared slot is still empty at 148 s and refilled by 151 s.
        // The newer score from another player reaches the saved board between 329 s and 332 s.
        Step(147);
        Assert.Null(MultiplayerPlayerData.rankingOpponents[1, 0]);
        Step(3);
        Assert.Equal("Ada Walkers", MultiplayerPlayerData.rankingOpponents[1, 0].name);
        Step(178);
        Assert.DoesNotContain("Ace", PlayerPrefs.GetString("Tier1BestTime"));
        Step(3);
        Assert.Equal("Ace Walkers|[none]|1|ace walkers|Ada Walkers|[none]|2|ada walkers|", PlayerPrefs.GetString("Tier1BestTime"));

        // Going offline turns multiplayer off and raises a popup whose first button is clicked.
        // Once the game is back online, the second button of the next popup turns multiplayer on
        // again.
        EngineHost.Reachability = NetworkReachability.NotReachable;
        EngineHost.Step(0.02f);
        Assert.False(MultiplayerController.CanUseMultiplayer());
        Object.FindObjectOfType<Popup>().buttons[0].ClickAction();
        EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        EngineHost.Step(0.02f);
        Object.FindObjectOfType<Popup>().buttons[1].ClickAction();
        Assert.True(MultiplayerController.CanUseMultiplayer());

        RaceData race = RaceManager.Instance.GetTierData(1).influenceRaceGroup.GetCurrentRace();
        // The race takes the first ranking opponent and the signed-in player's name.
        Assert.True(MultiplayerController.GoRaceMultiplayer(race));
        Assert.True(Race.current.IsMultiplayer);
        Assert.Equal(MultiplayerPlayerData.rankingOpponents[1, 0].name, Race.current.opponent.name);
        Assert.Equal("Me", MultiplayerController.instance.currentPlayer.name);

        // The loader shows the opponent's box; its name fits the label once the font has every glyph.
        MultiplayerOpponentBox box = RaceLoader.instance.multiplayerBox.GetComponent<MultiplayerOpponentBox>();
        TextMeshBox label = box.nameLabel;
        // While the font lacks W, the full name shows. The opponent has no avatar URL, so the box
        // shows the placeholder texture.
        label.display.font.missingGlyphs = "W";
        EngineHost.Step(0.02f);
        Assert.Equal(Race.current.opponent.name, label.display.text);
        // The car name is shortened to 15 characters, and the position shows the ordinal of the
        // group's MaxStep.
        Assert.Equal(CarManager.Instance.GetCar(Race.current.opponent.carParams.id).displayName.ShortenTo(15), box.carName.text);
        Assert.Equal(FormatHelper.IntToOrdinal(RaceManager.Instance.GetTierData(1).influenceRaceGroup.MaxStep), box.position.text);
        Assert.Same(typeof(MultiplayerOpponentBox).GetField("avatarPlaceholderTex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box), box.GetComponentInChildren<MeshRenderer>().material.mainTexture);
        label.display.font.missingGlyphs = "";
        // Once every glyph is present and 0.6 s have passed, the label shows the first 7
        // characters followed by three dots.
        EngineHost.Step(0.6f);
        Assert.Equal(Race.current.opponent.name.Substring(0, 7) + "...", label.display.text);
    }
}
