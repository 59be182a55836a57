/*
 * Checks core helpers and startup: BetterRandom resumed from seed and state, the fixed-point
 * MathFInt functions, GameSessionInfo's ring of recent results, and that the start scene reaches
 * Menu with its lasting systems in place and nothing logged as an error or exception.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoreTests {
    [Fact]
    public void BetterRandomRebuiltFromSeedAndStateContinuesTheSequence() {
        BetterRandom random = new BetterRandom(1234);
        // Five calls of different kinds advance the generator. Seed plus State must capture all of
        // it for the restored one to continue identically.
        random.Next(10);
        random.NextDouble();
        random.NextFloat();
        random.Next(5, 50);
        random.Next();

        BetterRandom restored = new BetterRandom(random.Seed, random.State);

        Assert.Equal(random.State, restored.State);
        for (int i = 0; i < 5; i++) {
            Assert.Equal(random.Next(1000), restored.Next(1000));
            Assert.Equal(random.NextDouble(), restored.NextDouble());
        }
    }

    [Fact]
    public void MathFIntSinLerpAndClampedILerp() {
        Assert.Equal(0f, MathFInt.Sin(0).ToFloat());
        // Sin takes degrees. 30 gives 0.5 only to four decimals, since fixed point can't hold it
        // exactly.
        Assert.Equal(0.5f, MathFInt.Sin(30).ToFloat(), 4);
        Assert.Equal(1f, MathFInt.Sin(90).ToFloat());
        Assert.Equal(0.70711f, MathFInt.Sin(135).ToFloat(), 4);
        Assert.Equal(-1f, MathFInt.Sin(-90).ToFloat());

        // t is clamped to 0..1: t 1.5 gives the end value 4, and t -1 gives the start value 2.
        Assert.Equal(4f, MathFInt.Lerp(2, 4, FInt.Create(1.5)).ToFloat());
        Assert.Equal(2f, MathFInt.Lerp(2, 4, -1).ToFloat());
        Assert.Equal(3f, MathFInt.Lerp(2, 4, FInt.Create(0.5)).ToFloat());

        // 5 in the range 0..20 gives 5 / 20 = 0.25. Values outside the range clamp to 1 or 0.
        Assert.Equal(0.25f, MathFInt.ClampedILerp(5, 0, 20).ToFloat());
        Assert.Equal(1f, MathFInt.ClampedILerp(30, 0, 20).ToFloat());
        Assert.Equal(0f, MathFInt.ClampedILerp(-3, 0, 20).ToFloat());
    }

    [Fact]
    public void GameSessionInfoFillsTheRingOfLastRaces() {
        EngineHost.Reset();
        // A fresh ten-slot ring. GetWonRaceCountIn(n) counts wins among the last n results and
        // gives null while fewer than n are recorded.
        GameSessionInfo.lastRaceStates = new bool?[10];
        GameSessionInfo.RaceCompleted(null, true);
        GameSessionInfo.RaceCompleted(null, false);
        GameSessionInfo.RaceCompleted(null, true);

        Assert.Equal(2, GameSessionInfo.GetWonRaceCountIn(3));
        Assert.Null(GameSessionInfo.GetWonRaceCountIn(4));
        Assert.True(GameSessionInfo.IsLastRaceWon());

        // Eleven results now. The first win falls out of the ten kept (F, T, then 8 F), leaving 1
        // win, and the closing losses reset the streak to 0.
        for (int i = 0; i < 8; i++) GameSessionInfo.RaceCompleted(null, false);

        Assert.Equal(1, GameSessionInfo.GetWonRaceCountIn(10));
        Assert.False(GameSessionInfo.IsLastRaceWon());
        Assert.Equal(0, GameSessionInfo.gamesWonInRow);
    }

    [Fact]
    public void GlobalCreatesTheSystemsAndLoadsMenu() {
        EngineHost.Reset();
        GameAssets.RegisterAll();
        var errors = new System.Collections.Generic.List<string>();
        // Collects errors and exceptions from the whole load, so the test can assert at the end
        // that none occurred.
        Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(message); };
        SceneManager.LoadScene(GameAssets.StartScene);
        EngineHost.Step(0.1f);
        Assert.True(Object.FindObjectOfType<EscapeButtonHandler>() != null);

        // One more second of steps lets the start scene hand over to Menu.
        for (int i = 0; i < 10; i++) EngineHost.Step(0.1f);

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.True(MultiplayerController.instance != null);
        Assert.True(Object.FindObjectOfType<FreeFuelTimer>() != null);
        // The multiplayer controller is kept under the anchor that PersistentAnchor.Get returns.
        Assert.Equal(PersistentAnchor.Get(), MultiplayerController.instance.transform.parent);
        Assert.Empty(errors);
    }
}
