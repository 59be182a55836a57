// Placeholder content of the map (blank art): map pins, the daily list item, the menu sprites, the characters, and the Menu scene's MenuControl with its map, info bar and ranking windows.
using System;
using MIVEFEN.Localization;
using TMPro;
using UnityEngine;
using static GameAssets;

public static class MapAssets {
    static Material spriteMaterial;

    public static void Register() {
        spriteMaterial = new Material(Shader.Find("Sprites/Default"));
        RegisterMenuSprites();
        foreach (RaceTier tier in GameData.instance.raceTiers) {
            RegisterPic(MenuSprites.CharacterPath + tier.bossRaceGroup.MapPicId);
        }
        foreach (StarterPackData pack in GameData.instance.shopData.starterPacks ?? new StarterPackData[0]) {
            foreach (StarterPackData.CurrencyPack currency in new[] { pack.currency1, pack.currency2 }) {
                if (currency != null && !string.IsNullOrEmpty(currency.picId)) RegisterPic(MenuSprites.IAPPath + currency.picId);
            }
        }
        RegisterPin<RaceMapItem>("RaceMapItem", null);
        RegisterPin<RankingRaceMapItem>("RankingRaceMapItem", item => item.positionDisplay = Add<TextMeshPro>(item.gameObject, "Position"));
        RegisterPin<StreetRaceMapItem>("StreetRaceMapItem", item => item.stars = new[] { Child(item.gameObject, "Star1"), Child(item.gameObject, "Star2"), Child(item.gameObject, "Star3") });
        RegisterDailyListItem();

        GameObject checkbox = Prefab("VersusCheckbox");
        checkbox.AddComponent<VersusMapCheckbox>().checkmark = Child(checkbox, "Checkmark");
        EngineHost.RegisterPrefab("Prefabs/MapItems/VersusCheckbox", checkbox);

        MenuBuilders.Add(() => BuildMenu(checkbox));
    }

    static SpriteRenderer Pic(GameObject go) {
        SpriteRenderer pic = go.AddComponent<SpriteRenderer>();
        pic.sharedMaterial = spriteMaterial;
        return pic;
    }

    static void RegisterPic(string path) {
        GameObject pic = Prefab(path);
        Pic(pic);
        EngineHost.RegisterPrefab(path, pic);
    }

    static void RegisterMenuSprites() {
        GameObject root = Prefab("MenuSprites");
        MenuSprites sprites = root.AddComponent<MenuSprites>();
        sprites.errorSprite = Blank("error");
        sprites.checkSprite = Blank("check");
        sprites.crossSprite = Blank("cross");
        sprites.pinSprites = Blanks("pin", Enum.GetValues(typeof(RaceVariant)).Length);
        sprites.distanceSprites = Blanks("distance", Enum.GetValues(typeof(RaceDistance)).Length);
        sprites.difficultySprites = Blanks("difficulty", Enum.GetValues(typeof(RaceDifficulty)).Length);
        sprites.currencySprites = Blanks("currency", Enum.GetValues(typeof(MenuSprites.CurrencySpriteType)).Length);
        sprites.tierSprites = Blanks("tier", GameData.instance.raceTiers.Length);
        sprites.upgradeSprites = Blanks("upgrade", Enum.GetValues(typeof(UpgradeType)).Length * MenuSprites.UpgradeLevels);
        EngineHost.RegisterPrefab(MenuSprites.Path, root);
    }

    static void RegisterPin<T>(string name, Action<T> extra) where T : RaceMapItem {
        GameObject root = Prefab(name);
        T item = root.AddComponent<T>();
        item.pic = Pic(Child(root, "Pic"));
        item.nameDisplay = Add<TMProLocalizedLabel>(root, "Name");
        item.multiplayer = Child(root, "Multiplayer", 0, 0, 0, false);
        Add<LoadingSpinner>(item.multiplayer, "Spinner");
        Button(root, "ButtonAction");
        if (extra != null) extra(item);
        EngineHost.RegisterPrefab("Prefabs/MapItems/" + name, root);
    }

    static void RegisterDailyListItem() {
        GameObject root = Prefab("DailyListItem");
        DailyListItem item = root.AddComponent<DailyListItem>();
        item.nameDisplay = Add<TMLocalizedLabel>(root, "Day");
        item.nameDisplay.localizationId = "daily_day";
        item.iconRenderer = Pic(Child(root, "Icon"));
        GameObject reward = Child(root, "Reward");
        item.rewardGroup = reward.transform;
        item.rewardAmountDisplay = Add<TextMesh>(reward, "Amount");
        item.fuelGroup = Child(root, "Fuel");
        item.fuelDisplay = Add<TextMesh>(item.fuelGroup, "FuelCost");
        item.completionSlot = Child(root, "Completion");
        item.completionPic = Pic(Child(item.completionSlot, "CompletionPic"));
        item.charPic = Pic(Child(root, "Character"));
        item.bustedObject = Pic(Child(root, "Busted")).gameObject;
        Button(root, "ButtonAction", null, 600, 120);
        EngineHost.RegisterPrefab("Prefabs/DailyListItem", root);
    }

    static void BuildMenu(GameObject checkboxPrefab) {
        GameObject root = Prefab("MenuControl");
        MenuControl control = root.AddComponent<MenuControl>();
        root.AddComponent<HorizontalUIScaler>().designRatio = 16f / 9f;
        control.panes = new GameObject[Enum.GetValues(typeof(PaneType)).Length];
        for (int i = 0; i < control.panes.Length; i++) control.panes[i] = Child(root, ((PaneType)i) + "Pane", 0, 0, 0, i == (int)PaneType.Map);

        MapPane map = control.mapPane = control.panes[(int)PaneType.Map].AddComponent<MapPane>();
        map.tiers = new MapTier[GameData.instance.raceTiers.Length];
        for (int i = 0; i < map.tiers.Length; i++) {
            MapTier tier = map.tiers[i] = Add<MapTier>(map.gameObject, "Tier" + (i + 1), i * 650);
            tier.itemsAnchor = Child(tier.gameObject, "Items").transform;
        }
        VersusMapItem versus = Add<VersusMapItem>(map.tiers[0].gameObject, "Versus");
        Set(versus, "pic", Pic(Child(versus.gameObject, "Pic")));
        versus.checkboxPrefab = checkboxPrefab;
        versus.checkboxParent = Child(versus.gameObject, "Checkboxes");

        map.infoBar = BuildInfoBar(map, map.gameObject);
        map.dailyListWindow = BuildDailyListWindow(root);
        control.rankingWindow = BuildRankingWindow("RankingWindow", root, false);
        control.rankingWindowMultiplayer = BuildRankingWindow("RankingWindowMultiplayer", root, true);
        control.quickUpgradesWindow = CarAssets.BuildQuickUpgradesWindow();
        foreach (Window window in new Window[] { map.dailyListWindow, control.rankingWindow, control.rankingWindowMultiplayer, control.quickUpgradesWindow }) {
            window.transform.SetParent(map.transform, false);
            Lock(window.gameObject);
        }

        MenuAudio audio = Add<MenuAudio>(root, "MenuAudio");
        audio.source = audio.gameObject.AddComponent<AudioSource>();
        audio.gratification = Clip("gratification");
        audio.swish = Clip("swish");
        root.SetActive(true);
    }

    static RaceInfoBar BuildInfoBar(MapPane map, GameObject parent) {
        RaceInfoBar bar = Add<RaceInfoBar>(parent, "RaceInfoBar");
        GameObject t = bar.raceInfoGroup = Child(bar.gameObject, "RaceInfo");
        bar.fuelCostDisplay = Add<TextMesh>(t, "FuelCost");
        bar.raceNameDisplay = Add<TMProLocalizedLabel>(t, "Name");
        bar.raceDescriptionDisplay = Add<TMProLocalizedLabel>(t, "Description");
        bar.pic = Pic(Child(t, "Pic"));

        RaceInfoDisplayGroup group = bar.infoDisplays = Add<RaceInfoDisplayGroup>(t, "InfoDisplays");
        group.distanceGroup = Child(group.gameObject, "Distance");
        group.distancePic = Pic(Child(group.distanceGroup, "Pic"));
        GameObject difficulty = Child(group.gameObject, "Difficulty");
        group.difficultyPic = Pic(Child(difficulty, "Pic"));
        group.difficultyDisplay = Add<TMLocalizedLabel>(difficulty, "Label");
        group.cashRewardGroup = Child(group.gameObject, "Cash");
        group.cashRewardDisplay = Add<TextMesh>(group.cashRewardGroup, "Amount");
        group.premiumRewardGroup = Child(group.gameObject, "Premium");
        group.premiumRewardDisplay = Add<TextMesh>(group.premiumRewardGroup, "Amount");

        DailyRaceCooldownDisplay cooldown = bar.raceCooldownDisplay = Add<DailyRaceCooldownDisplay>(t, "Cooldown");
        cooldown.timeDisplay = Add<TextMesh>(cooldown.gameObject, "Time");
        cooldown.label = Add<TMProLocalizedLabel>(cooldown.gameObject, "Label");
        bar.raceGroupProgressBar = BuildProgressBar(t);

        RankChooser chooser = bar.rankChooser = Add<RankChooser>(t, "RankChooser", 0, -150);
        chooser.control = map;
        chooser.spritesOff = Blanks("rankOff", 3);
        chooser.spritesOn = Blanks("rankOn", 3);
        chooser.items = new RankChooseItem[3];
        for (int i = 0; i < 3; i++) {
            RankChooseItem item = chooser.items[i] = Add<RankChooseItem>(chooser.gameObject, "Rank" + i, (i - 1) * 80);
            item.control = chooser;
            item.rank = (ZoneRaceData.Rank)i;
            item.pic = Pic(item.gameObject);
            Button(item.gameObject, "ButtonAction");
        }

        bar.raceButton = Add<RaceButton>(t, "RaceButton");
        bar.raceButton.target = map.gameObject;
        bar.raceButton.pic = Pic(bar.raceButton.gameObject);
        Button(bar.raceButton.gameObject, "ClickAction", null, 120);

        bar.requirementGroup = Child(t, "Requirement");
        bar.requirementLabelDisplay = Add<TMProLocalizedLabel>(bar.requirementGroup, "Label");
        bar.requirementDisplay = Add<TextMesh>(bar.requirementGroup, "Value");
        bar.rankingGroup = Child(t, "Ranking", 0, -150);
        Button(bar.rankingGroup, "ShowRankWindowAction", bar.gameObject);
        bar.rankingGroupMultiplayer = Child(t, "RankingMultiplayer", 0, -150);
        Button(bar.rankingGroupMultiplayer, "ShowRankWindowMultiplayerAction", bar.gameObject);

        map.dailyListButton = Child(t, "DailyList", 0, -150);
        Button(map.dailyListButton, "ShowDailyListAction", map.gameObject);
        map.bossCheckboxes = BuildCheckboxes(t);

        bar.tierLockedInfoGroup = Child(bar.gameObject, "TierLocked", 0, 0, 0, false);
        bar.tierLockedInfoDisplay = Add<TMLocalizedLabel>(bar.tierLockedInfoGroup, "Label");
        bar.tierLockedInfoDisplay.localizationId = "map_tier_locked";
        bar.tierLockedPic = Pic(Child(bar.tierLockedInfoGroup, "Pic"));
        return bar;
    }

    // In front of the map, behind the popups and the menu's windows, below the menu bar: takes the touches the open window covers while the map shows.
    static void Lock(GameObject window) {
        Child(window, "Lock", 0, -60, 15).AddComponent<BoxCollider>().size = new Vector3(1920, 960, 1);
    }

    static CheckboxGroup BuildCheckboxes(GameObject parent) {
        CheckboxGroup group = Add<CheckboxGroup>(parent, "BossCheckboxes", 0, -150);
        int count = 0;
        foreach (RaceTier tier in GameData.instance.raceTiers) count = Math.Max(count, tier.bossRaceGroup.races.Length);
        group.checkboxes = new GameObject[count];
        group.checkmarks = new SpriteRenderer[count];
        for (int i = 0; i < count; i++) {
            group.checkboxes[i] = Child(group.gameObject, "Box" + i);
            group.checkmarks[i] = Pic(Child(group.checkboxes[i], "Checkmark"));
        }
        group.animClip = new AnimationClip { name = "CheckboxNext" };
        group.animClip.SetCurve("", typeof(Transform), "localScale.x", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.4f), new Keyframe(1.1f, 1)));
        return group;
    }

    static DailyListWindow BuildDailyListWindow(GameObject parent) {
        DailyListWindow window = Child(parent, "DailyListWindow", 0, 0, -20, false).AddComponent<DailyListWindow>();
        window.itemParent = Child(window.gameObject, "Items").transform;
        return window;
    }

    static ProgressBar BuildProgressBar(GameObject parent) {
        ProgressBar progress = Add<ProgressBar>(parent, "ProgressBar");
        progress.bar = Pic(Child(progress.gameObject, "Bar")).transform;
        progress.bar.localScale = new Vector3(200, 10, 1);
        return progress;
    }

    static RankingWindow BuildRankingWindow(string name, GameObject parent, bool multi) {
        GameObject go = Child(parent, name, 0, 0, -20, false);
        RankingWindow window = go.AddComponent<RankingWindow>();
        Set(window, "isMultiWindow", multi);
        GameObject body = Child(go, "Body");
        window.body = body.transform;
        window.characterPic = Pic(Child(body, "Character"));
        window.inactiveBG = Blank("inactiveBG");
        window.activeBG = Blank("activeBG");
        window.playerBG = Blank("playerBG");
        window.trophyGold = Blank("gold");
        window.trophySilver = Blank("silver");
        window.trophyBronze = Blank("bronze");
        GameObject items = Child(body, "Items");
        window.itemParent = items.transform;
        window.items = new RankingWindowItem[5];
        for (int i = 0; i < 5; i++) {
            GameObject item = Child(items, "Item" + i, 0, (2 - i) * 60);
            RankingWindowItem w = window.items[i] = item.AddComponent<RankingWindowItem>();
            w.positionDisplay = Add<TextMeshPro>(item, "Position");
            w.nameDisplay = Add<TextMeshPro>(item, "Name");
            w.carDisplay = Add<TextMeshPro>(item, "Car");
            w.trophyDisplay = Pic(Child(item, "Trophy"));
            w.underlay = Pic(Child(item, "Underlay"));
        }
        window.particles = Add<ParticleSystem>(body, "Particles");
        window.bar = BuildProgressBar(body);
        window.gratsGroup = Child(body, "Grats");
        window.nonGratsGroup = Child(body, "NonGrats");
        Button(Child(body, "Button"), "ButtonAction", go, 120);
        return window;
    }
}
