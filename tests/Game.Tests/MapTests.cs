/*
 * Exercises the Menu's map pane from a new launch. Fresh prepares a launch with the listed service
 * types and resets the host. LoadMenu loads the start scene and returns the map, and StartGame
 * also finishes the tutorial and puts car_03 in use. Touches go through Tap, in units from the
 * screen centre, or through Press, which calls a button's touch-up handler directly. WinRace plays
 * the started race to a win with throttle and gear-up touches, then steps until Menu is back.
 * After a race the tests fetch the map and windows again from MenuControl.instance.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapTests {
    static void Fresh() {
        TestSetup.NewLaunch(typeof(Notifications), typeof(TapjoyManager), typeof(AppStateEventDispatcher), typeof(Connectivity), typeof(GameServices));
        EngineHost.Reset();
        GameAssets.RegisterAll();
    }

    // The game's start on the save made so far: Global loads the Menu.
    static MapPane LoadMenu() {
        SceneManager.LoadScene(GameAssets.StartScene);
        // Two steps of 0.1 s.
        StepSeconds(0.2f);
        return MenuControl.instance.mapPane;
    }

    static void Press(Component c) {
        // Needs no pointer and no time step, so whatever the press does must already be visible
        // when the next assertion runs.
        c.GetComponent<MultiTouchButton>().OnTouchUp(Vector2.zero);
    }

    static T Pin<T>(MapPane map, int tier, MapItem.Type type = MapItem.Type.Ranking) where T : MapItem {
        // Tiers count from 1 here. Passing true includes inactive pins, and First throws if the
        // tier has no pin of that type.
        return map.tiers[tier - 1].itemsAnchor.GetComponentsInChildren<T>(true).First(i => i.type == type);
    }

    static void StepSeconds(float seconds) {
        // Rounds up to whole 0.1 s steps.
        for (float t = 0; t < seconds; t += 0.1f) EngineHost.Step(0.1f);
    }

    // From the game's start, with the tutorial done and car_03 in use.
    static MapPane StartGame() {
        Fresh();
        LoadMenu();
        TutorialManager.Instance.Step = TutorialStep.Done;
        CarManager.Instance.AddPlayerCar("car_03");
        CarManager.Instance.CurrentPlayerCarId = "car_03";
        return MenuControl.instance.mapPane;
    }

    // A touch at a point of the Menu's world (the screen's centre is 0, 0).
    static void Tap(float x, float y) {
        // Three frames at one point: pressed on the first, released on the next two, so the press
        // and the release each get a step.
        for (int i = 0; i < 3; i++) {
            EngineHost.SetPointer(new Vector2(960 + x, 540 + y), i == 0);
            EngineHost.Step(0.02f);
        }
    }

    // Wins the race just started by touches and steps back to the Menu.
    static MapPane WinRace() {
        StepSeconds(2);
        RaceControl control = UnityEngine.Object.FindObjectOfType<RaceControl>();
        Car car = control.playerCar.simCar;
        bool down = false;
        // At most 5000 steps of 0.02 s, which is 100 s of race.
        for (int i = 0; i < 5000 && control.state != RaceControl.State.Finished; i++) {
            // Target RPM is the middle of the gear's perfect band, in whole RPM.
            int middle = (car.CurrentGear.perfectRPM.IntValue + car.CurrentGear.perfectMaxRPM.IntValue) / 2;
            bool started = control.state == RaceControl.State.Started;
            // Before the start, throttle is held only while RPM is under the middle. After the
            // start, gear-up is pressed once RPM reaches the middle and no shift is running. The
            // !down term makes every press last one frame and be followed by a release.
            down = started ? !down && !car.IsShifting && car.RPM >= middle : car.RPM < middle;
            EngineHost.SetPointer(started ? RaceAssets.GearUp : RaceAssets.Throttle, down);
            EngineHost.Step(0.02f);
        }
        Assert.True(Race.current.won);
        // Waits up to 500 steps (10 s) for Menu to become active again.
        for (int i = 0; i < 500 && SceneManager.GetActiveScene().name != GameAssets.MenuScene; i++) EngineHost.Step(0.02f);
        return MenuControl.instance.mapPane;
    }

    [Fact]
    public void RaceInfoBarShowsPressedRaceAndStartsIt() {
        Fresh();
        MapPane map = LoadMenu();
        RaceInfoBar bar = map.infoBar;
        RaceInfoDisplayGroup info = bar.infoDisplays;

        // With no pin pressed yet, the bar shows the ranking race.
        Assert.Equal("race_ranking", bar.raceNameDisplay.localizationId);
        Assert.Equal("1", bar.fuelCostDisplay.text);
        Assert.Equal("300", info.cashRewardDisplay.text);
        Assert.Equal("difficulty_easy", info.difficultyDisplay.localizationId);
        Assert.True(info.distanceGroup.activeSelf && !info.premiumRewardGroup.activeSelf);
        Assert.True(bar.raceGroupProgressBar.gameObject.activeSelf && bar.rankingGroup.activeSelf);
        Assert.False(bar.rankChooser.gameObject.activeSelf || bar.raceCooldownDisplay.gameObject.activeSelf);
        // Pressing the ranking group opens the ranking window.
        Press(bar.rankingGroup.transform);
        Assert.True(MenuControl.instance.rankingWindow.IsActive());
        MenuControl.instance.rankingWindow.Hide();

        // car_01 (13507 ms) rates the amateur street race difficult and the pro race impossible.
        StreetRaceMapItem street = Pin<StreetRaceMapItem>(map, 1, MapItem.Type.Street);
        Press(street);
        RankChooseItem[] ranks = bar.rankChooser.items;
        Assert.True(bar.rankChooser.gameObject.activeSelf);
        // Alpha is rounded to two places before comparing: the first two ranks are full, the third
        // is 0.3.
        Assert.Equal(new[] { 1f, 1f, .3f }, ranks.Select(r => (float)Math.Round(r.pic.color.a, 2)));
        Assert.Same(bar.rankChooser.spritesOn[0], ranks[0].pic.sprite);
        // Pressing the dimmed third item still sets the group's rank, here to Rookie.
        Press(ranks[2]);
        Assert.Equal(ZoneRaceData.Rank.Rookie, RaceManager.Instance.GetTierData(1).zoneRaceGroup.Rank);
        Press(ranks[1]);
        Assert.Equal(ZoneRaceData.Rank.Amateur, RaceManager.Instance.GetTierData(1).zoneRaceGroup.Rank);
        // Choosing Amateur changes the reward and the difficulty shown.
        Assert.Equal("400", info.cashRewardDisplay.text);
        Assert.Equal("difficulty_hard", info.difficultyDisplay.localizationId);

        // A won daily race cools down and shows the next day's race; when the cooldown is over the
        // bar reloads by itself.
        DailyManager.Instance.RaceFinished(1, true);
        Press(Pin<RaceMapItem>(map, 1, MapItem.Type.Daily));
        Assert.True(bar.raceCooldownDisplay.gameObject.activeSelf);
        Assert.Equal("daily_cooldown_next", bar.raceCooldownDisplay.label.localizationId);
        Assert.Equal("2", info.premiumRewardDisplay.text);
        // Refresh is scheduled with Invoke, which is how the bar reloads after the cooldown
        // without a press.
        Assert.True(bar.IsInvoking(nameof(bar.Refresh)));
        // daily_last holds Unix seconds, so "0" puts the last daily long past. The one long step
        // then reaches the scheduled Refresh.
        PlayerPrefs.SetString("daily_last", "0");
        EngineHost.Step(DailyManager.CooldownLength + 1);
        Assert.False(bar.raceCooldownDisplay.gameObject.activeSelf);
        Assert.Equal("2", info.premiumRewardDisplay.text);

        Press(Pin<RankingRaceMapItem>(map, 2));
        Assert.True(bar.tierLockedInfoGroup.activeSelf && !bar.raceInfoGroup.activeSelf);
        // GetComponentsInChildren includes the picture's own Transform, so 2 means itself plus one
        // child.
        Assert.Equal(2, bar.tierLockedPic.transform.GetComponentsInChildren<Transform>(true).Length);

        TutorialManager.Instance.Step = TutorialStep.Done;
        Press(street);
        Press(bar.raceButton);
        // The race button starts tier 1's street race at the Amateur rank chosen above.
        Assert.Same(RaceManager.Instance.GetTierData(1).zoneRaceGroup.GetRace(ZoneRaceData.Rank.Amateur), Race.current.raceData);
        Assert.Equal(RaceVariant.Zone, Race.current.RaceVariant);
        Assert.NotNull(Race.current.opponent);
        Assert.Equal(4, PlayerData.Fuel);
    }

    [Fact]
    public void MapPinsFollowGroupsAndCar() {
        Fresh();
        // Steps are set before Menu loads, so the pins are built from them.
        RaceManager.SetStep(1, RaceVariant.Influence, 1);
        RaceManager.SetStep(1, RaceVariant.Boss, 2);
        MapPane map = LoadMenu();

        RankingRaceMapItem ranking = Pin<RankingRaceMapItem>(map, 1);
        Assert.Equal("map_ranking", ranking.nameDisplay.localizationId);
        Assert.Equal("5th", ranking.positionDisplay.text);
        Assert.Same(MenuSprites.Instance.GetPinSprite((int)RaceVariant.Influence), ranking.pic.sprite);
        Assert.Equal(new Vector3(-300, 120, 0), ranking.transform.localPosition);
        // An unlocked tier's pin has grayscale 0; the locked tier 2 pin has grayscale 1 and can't
        // be clicked.
        Assert.Equal(0f, ranking.pic.material.GetFloat("_GrayscaleFactor"));
        RaceMapItem bossPrefab = Resources.Load<GameObject>("Prefabs/MapItems/RaceMapItem").GetComponent<RaceMapItem>();
        Assert.Same(bossPrefab.pic.sprite, Pin<RaceMapItem>(map, 1, MapItem.Type.Boss).pic.sprite);
        RankingRaceMapItem locked = Pin<RankingRaceMapItem>(map, 2);
        Assert.False(locked.Clickable);
        Assert.Equal(1f, locked.pic.material.GetFloat("_GrayscaleFactor"));

        // The pressed pin bobs; pressing another puts it back.
        Assert.True(ranking.enabled);
        StepSeconds(0.5f);
        Assert.NotEqual(120f, ranking.transform.localPosition.y);
        StreetRaceMapItem street = Pin<StreetRaceMapItem>(map, 1, MapItem.Type.Street);
        Press(street);
        // Pressing the street pin disables the ranking pin's script and puts it back at y 120.
        Assert.False(ranking.enabled);
        Assert.Equal(120f, ranking.transform.localPosition.y);

        // car_01 earns two of three stars on tier 1's street race.
        Assert.Equal(new[] { true, true, false }, street.stars.Select(s => s.activeSelf));
        Assert.Equal(-10f, street.stars[0].transform.localPosition.x);
        Assert.Equal(1, Pin<StreetRaceMapItem>(map, 2, MapItem.Type.Street).stars.Count(s => s.activeSelf));
        CarManager.Instance.AddPlayerCar("car_03");
        CarManager.Instance.CurrentPlayerCarId = "car_03";
        // Refresh is called by hand after the car change, then all stars show.
        street.Refresh();
        Assert.True(street.stars.All(s => s.activeSelf));

        VersusMapItem versus = map.tiers[0].GetComponentInChildren<VersusMapItem>();
        VersusMapCheckbox[] boxes = versus.checkboxParent.GetComponentsInChildren<VersusMapCheckbox>();
        Assert.Equal(new[] { true, true, false, false }, boxes.Select(b => b.checkmark.activeSelf));
        // Calling SetCheckbox again still leaves four checkbox children.
        versus.SetCheckbox();
        EngineHost.Step(0.02f);
        Assert.Equal(4, versus.checkboxParent.transform.childCount);
    }

    [Fact]
    public void WonRankingRaceShowsTheClimbBackInMenu() {
        StartGame();
        RankingWindow window = MenuControl.instance.rankingWindow;
        // The bar tap at 0, -150 opens the ranking window; a centre tap closes it without leaving
        // Menu.
        Tap(0, -150);
        Assert.True(window.IsActive());
        Tap(0, 0);
        Assert.False(window.IsActive());
        Assert.Equal(GameAssets.MenuScene, SceneManager.GetActiveScene().name);

        // With the window closed, the centre tap starts the race that WinRace wins.
        Tap(0, 0);
        MapPane map = WinRace();
        window = MenuControl.instance.rankingWindow;
        Tap(0, 0);
        RankingWindowItem[] items = window.items;
        // The list shows the rows from 2nd to 6th, with silver and bronze trophies on the first
        // two.
        Assert.Equal(new[] { "2nd", "3rd", "4th", "5th", "6th" }, items.Select(i => i.positionDisplay.text));
        Assert.Same(window.trophySilver, items[0].trophyDisplay.sprite);
        Assert.Same(window.trophyBronze, items[1].trophyDisplay.sprite);
        // Escape during the climb animation leaves the window open.
        window.EscapeButtonAction();
        Assert.True(window.IsActive());
        // After 2.5 s the player's row reads 5th and the congratulations group is showing.
        StepSeconds(2.5f);
        Assert.Equal(PlayerData.Name, items[3].nameDisplay.text);
        Assert.Equal("5th", items[3].positionDisplay.text);
        Assert.True(window.gratsGroup.activeSelf);
        Press(Pin<RaceMapItem>(map, 1, MapItem.Type.Daily));
        Tap(0, 0);
        Assert.False(window.IsActive());
        // The bar is still on the ranking race after the daily pin was pressed while the window
        // was open.
        Assert.Equal(RaceVariant.Influence, map.infoBar.currentRaceVariant);
        Assert.Equal("5th", Pin<RankingRaceMapItem>(map, 1).positionDisplay.text);
    }

    [Fact]
    public void DailyListShowsEachDayAndStampsAWonDay() {
        MapPane map = StartGame();
        Tap(60, 200);
        // The tap at 60, 200 chooses a pin; 0, -150 then opens that race's list from the bar.
        Tap(0, -150);
        DailyListWindow window = map.dailyListWindow;
        Assert.True(window.IsActive());
        DailyListItem[] rows = window.itemParent.GetComponentsInChildren<DailyListItem>();
        // The first row's picture is full white in red; the others are dimmed to 0.255.
        Assert.Equal(new[] { 1f, .255f, .255f }, rows.Select(r => r.charPic.color.r));
        DailyListItem day2 = rows[1];
        Assert.Equal(new[] { "2", "daily_day", "2", "1" }, new[] { day2.itemId, day2.nameDisplay.localizationId, day2.rewardAmountDisplay.text, day2.fuelDisplay.text });
        Assert.Same(MenuSprites.Instance.GetCurrencySprite(MenuSprites.CurrencySpriteType.PremiumColor), day2.iconRenderer.sprite);
        Assert.Equal(0f, day2.rewardGroup.localPosition.x);
        Assert.True(day2.completionPic.sprite == null && day2.fuelGroup.activeSelf && !day2.bustedObject.activeSelf);
        // The Escape key plus one step closes the list.
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.False(window.IsActive());

        Tap(0, -150);
        Tap(0, -140);
        Assert.Equal(GameAssets.MenuScene, SceneManager.GetActiveScene().name);
        // This tap starts the daily race that WinRace then wins; the list shows again in Menu.
        Tap(0, 140);
        map = WinRace();
        window = map.dailyListWindow;
        Assert.True(window.IsActive());
        DailyListItem won = window.itemParent.GetComponentsInChildren<DailyListItem>()[0];
        SpriteRenderer stamp = won.bustedObject.GetComponent<SpriteRenderer>();
        // The stamp fades in: below 0.1 alpha at first, fully opaque after 0.6 s.
        Assert.True(stamp.color.a < 0.1f);
        StepSeconds(0.6f);
        Assert.Equal(1f, stamp.color.a);
        Assert.Equal(1f, won.charPic.material.GetFloat("_GrayscaleFactor"));

        // The next day opens when the cooldown is over; a loss shows until then and stays after.
        DailyManager daily = DailyManager.Instance;
        Assert.Equal(new[] { DailyState.Completed, DailyState.Inactive }, new[] { daily.GetState(0, 3), daily.GetState(1, 3) });
        // daily_last holds Unix seconds. Setting it CooldownLength seconds in the past ends the
        // cooldown right now.
        string cooledDown = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - DailyManager.CooldownLength).ToString();
        PlayerPrefs.SetString("daily_last", cooledDown);
        Assert.Equal(DailyState.Active, daily.GetState(1, 3));
        // A loss makes day 1 ActiveFailed, shown by a red mark. Once the cooldown is over again it
        // becomes Failed, with a white cross and no grayscale.
        daily.RaceFinished(1, false);
        Assert.Equal(DailyState.ActiveFailed, daily.GetState(1, 3));
        Assert.Equal(Color.red, ReopenedRow(1).completionPic.color);
        PlayerPrefs.SetString("daily_last", cooledDown);
        Assert.Equal(DailyState.Failed, daily.GetState(1, 3));
        Assert.Equal(DailyState.Completed, daily.GetState(0, 3));
        DailyListItem failed = ReopenedRow(1);
        Assert.Equal(Color.white, failed.completionPic.color);
        Assert.Same(MenuSprites.Instance.crossSprite, failed.completionPic.sprite);
        Assert.Equal(0f, failed.charPic.material.GetFloat("_GrayscaleFactor"));
    }

    // Closes the daily list and opens it again from the info bar; returns the day's row.
    static DailyListItem ReopenedRow(int day) {
        // The window is fetched from the live map. EscapeButtonAction closes it without a key
        // step, and the bar tap builds the rows again, so the row returned reflects the current
        // state.
        DailyListWindow window = MenuControl.instance.mapPane.dailyListWindow;
        window.EscapeButtonAction();
        Tap(0, -150);
        return window.itemParent.GetComponentsInChildren<DailyListItem>()[day];
    }

    [Fact]
    public void WonBossRaceAnimatesTheNextCheckbox() {
        MapPane map = StartGame();
        // The pin at 250, 60 shows all four boss checkboxes, with none ticked.
        Tap(250, 60);
        CheckboxGroup boxes = map.bossCheckboxes;
        Assert.Equal(new[] { true, true, true, true }, boxes.checkboxes.Select(b => b.activeInHierarchy));
        // Checkboxes are 90 apart and centred on 0.
        Assert.Equal(new[] { -135f, -45f, 45f, 135f }, boxes.checkboxes.Select(b => b.transform.localPosition.x));
        Assert.DoesNotContain(boxes.checkmarks, c => c.enabled);

        Tap(0, 0);
        map = WinRace();
        boxes = map.bossCheckboxes;
        Assert.Equal(RaceVariant.Boss, map.infoBar.currentRaceVariant);
        // A win ticks the first checkbox and plays CheckboxNext on the second at double speed.
        Assert.Equal(new[] { true, false, false, false }, boxes.checkmarks.Select(c => c.enabled));
        Animation pop = boxes.checkboxes[1].GetComponent<Animation>();
        Assert.True(pop.isPlaying && pop["CheckboxNext"].speed == 2f);
    }

    [Fact]
    public void QuickUpgradesOpenForAnOverratedCarTryStagesRestoreThemOnCloseAndRace() {
        StartGame();
        RaceManager.SetStep(1, RaceVariant.Boss, 4);
        PlayerCar car = CarManager.Instance.CurrentPlayerCar;
        // Engine, turbo and nitro at level 5 rate the car past the modified race's 230; engine 0 brings it under.
        foreach (UpgradeType type in new[] { UpgradeType.Engine, UpgradeType.Turbo, UpgradeType.Nitro }) {
            car.upgradeStatuses[type].UnlockedLevel = 5;
            car.SetUsedUpgradeStage(type, 5);
        }
        Tap(650 - 250, -200);
        Tap(0, 0);
        QuickUpgradesWindow window = MenuControl.instance.quickUpgradesWindow;
        // While the window is open, automatic fitting is suppressed and the race button stays
        // disabled, because the rating is over 230.
        Assert.True(window.IsActive() && !window.raceButton.buttonEnabled && CarManager.Instance.suppressAutomaticFitting);
        Assert.Equal(new[] { "230", "difficulty_easy" }, new[] { window.requirementDisplay.text, window.difficultyDisplay.localizationId });
        // Rows are itemHeight apart. This row is tires, which stay at level 0 since none are
        // unlocked.
        Tap(-240, 200 - window.itemHeight);
        Assert.Equal(0, car.upgradeStatuses[UpgradeType.Tires].UsedLevel);
        // Setting engine to stage 0 brings the rating under 230. The stats, the dots and the race
        // button all follow that trial stage.
        Tap(0, 200);
        Assert.Equal(0, car.upgradeStatuses[UpgradeType.Engine].UsedLevel);
        Assert.Equal(car.GetParams().Rating.ToString(), window.statGroup.ratingDisplay.text);
        // The power bar's x scale is power / maxPower.
        Assert.Equal((float)car.GetParams().Stats.power / window.statGroup.maxPower, window.statGroup.powerBar.mainBar.localScale.x, 3);
        Assert.Equal(window.items[UpgradeType.Engine][0].transform.position.y, window.dots[3].position.y, 3);
        Assert.True(window.raceButton.buttonEnabled);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        // Escape closes the window, lifts the suppression and puts engine back to 5, undoing the
        // trial stage.
        Assert.False(window.IsActive() || CarManager.Instance.suppressAutomaticFitting);
        Assert.Equal(5, car.upgradeStatuses[UpgradeType.Engine].UsedLevel);

        // Tires bought earlier arrive while the window is open: offered at once, fitted by a touch; the
        // delivery window's Show me closes the window and keeps the fit.
        DeliveryManager.StartUpgradeDelivery(car.carId, UpgradeType.Tires, 1);
        Tap(-100, -300);
        Tap(0, 0);
        // One 600 s step covers the delivery while the window is open.
        EngineHost.Step(600);
        EngineHost.Step(0.02f);
        Assert.True(window.IsActive() && DeliveryWindow.instance.deliveredGroup.activeInHierarchy);
        // Delivered tires are unlocked at level 1 but not yet fitted.
        Assert.Equal(new[] { 1, 0 }, new[] { car.upgradeStatuses[UpgradeType.Tires].UnlockedLevel, car.upgradeStatuses[UpgradeType.Tires].UsedLevel });
        Tap(-240, 200 - window.itemHeight);
        Assert.Equal(1, car.upgradeStatuses[UpgradeType.Tires].UsedLevel);
        Tap(0, -300);
        Assert.False(window.IsActive());
        Assert.Equal(1, car.upgradeStatuses[UpgradeType.Tires].UsedLevel);
        Assert.True(MenuControl.instance.panes[(int)PaneType.Customize].activeSelf);

        // Converts the menu bar's screen pixel into the centre-based units Tap takes.
        Tap(MenuBarAssets.Map.x - 960, MenuBarAssets.Map.y - 540);
        Tap(0, 0);
        Tap(0, 200);
        Tap(0, -260);
        // The race that starts is tier 2's first modified race.
        Assert.Same(RaceManager.Instance.GetTierData(2).modifiedGroup.races[0], Race.current.raceData);
    }
}
