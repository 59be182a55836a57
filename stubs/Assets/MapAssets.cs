// Placeholder content of the map (blank art): map pins, the daily list item, the menu sprites, the characters, and the Menu scene's MenuControl with its map, info bar and ranking windows.
using System;
using System.Reflection;
using MIVEFEN.Localization;
using TMPro;
using UnityEngine;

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
        RegisterPin<RankingRaceMapItem>("RankingRaceMapItem", item => item.positionDisplay = Add<TextMeshPro>("Position", item.transform));
        RegisterPin<StreetRaceMapItem>("StreetRaceMapItem", item => item.stars = new[] { Node("Star1", item.transform), Node("Star2", item.transform), Node("Star3", item.transform) });
        RegisterDailyListItem();

        GameObject checkbox = Prefab("VersusCheckbox");
        checkbox.AddComponent<VersusMapCheckbox>().checkmark = Node("Checkmark", checkbox.transform);
        EngineHost.RegisterPrefab("Prefabs/MapItems/VersusCheckbox", checkbox);

        GameAssets.MenuBuilders.Add(() => BuildMenu(checkbox));
    }

    static GameObject Prefab(string name) {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    static GameObject Node(string name, Transform parent, bool active = true) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component {
        T component = Node(name, parent).AddComponent<T>();
        if (component is Renderer renderer) renderer.sharedMaterial = spriteMaterial;
        return component;
    }

    static Sprite Blank(string name) {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Blanks(string name, int count) {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Blank(name + i);
        return sprites;
    }

    static void Button(GameObject go, string method, GameObject target = null, float size = 60) {
        go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
        MultiTouchButton button = go.AddComponent<MultiTouchButton>();
        button.methodToCall = method;
        button.target = target;
    }

    static void SetPrivate(object target, string field, object value) {
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    static void RegisterPic(string path) {
        GameObject pic = Prefab(path);
        pic.AddComponent<SpriteRenderer>().sharedMaterial = spriteMaterial;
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
        item.pic = Add<SpriteRenderer>("Pic", root.transform);
        item.nameDisplay = Add<TMProLocalizedLabel>("Name", root.transform);
        item.multiplayer = Node("Multiplayer", root.transform, false);
        Node("Spinner", item.multiplayer.transform).AddComponent<LoadingSpinner>();
        Button(root, "ButtonAction");
        if (extra != null) extra(item);
        EngineHost.RegisterPrefab("Prefabs/MapItems/" + name, root);
    }

    static void RegisterDailyListItem() {
        GameObject root = Prefab("DailyListItem");
        Transform t = root.transform;
        DailyListItem item = root.AddComponent<DailyListItem>();
        item.nameDisplay = Add<TMLocalizedLabel>("Day", t);
        item.nameDisplay.localizationId = "daily_day";
        item.iconRenderer = Add<SpriteRenderer>("Icon", t);
        item.rewardGroup = Node("Reward", t).transform;
        item.rewardAmountDisplay = Add<TextMesh>("Amount", item.rewardGroup);
        item.fuelGroup = Node("Fuel", t);
        item.fuelDisplay = Add<TextMesh>("FuelCost", item.fuelGroup.transform);
        item.completionSlot = Node("Completion", t);
        item.completionPic = Add<SpriteRenderer>("CompletionPic", item.completionSlot.transform);
        item.charPic = Add<SpriteRenderer>("Character", t);
        item.bustedObject = Add<SpriteRenderer>("Busted", t).gameObject;
        Button(root, "ButtonAction");
        EngineHost.RegisterPrefab("Prefabs/DailyListItem", root);
    }

    static void BuildMenu(GameObject checkboxPrefab) {
        GameObject root = new GameObject("MenuControl");
        root.SetActive(false);
        MenuControl control = root.AddComponent<MenuControl>();
        control.panes = new GameObject[Enum.GetValues(typeof(PaneType)).Length];
        for (int i = 0; i < control.panes.Length; i++) control.panes[i] = Node(((PaneType)i) + "Pane", root.transform, i == (int)PaneType.Map);

        MapPane map = control.mapPane = control.panes[(int)PaneType.Map].AddComponent<MapPane>();
        map.tiers = new MapTier[GameData.instance.raceTiers.Length];
        for (int i = 0; i < map.tiers.Length; i++) {
            MapTier tier = map.tiers[i] = Add<MapTier>("Tier" + (i + 1), map.transform);
            tier.transform.localPosition = new Vector3(i * 1000, 0, 0);
            tier.itemsAnchor = Node("Items", tier.transform).transform;
        }
        VersusMapItem versus = Node("Versus", map.tiers[0].transform).AddComponent<VersusMapItem>();
        SetPrivate(versus, "pic", Add<SpriteRenderer>("Pic", versus.transform));
        versus.checkboxPrefab = checkboxPrefab;
        versus.checkboxParent = Node("Checkboxes", versus.transform);

        map.infoBar = BuildInfoBar(map, root.transform);
        control.rankingWindow = BuildRankingWindow("RankingWindow", root.transform, false);
        control.rankingWindowMultiplayer = BuildRankingWindow("RankingWindowMultiplayer", root.transform, true);

        MenuAudio audio = Add<MenuAudio>("MenuAudio", root.transform);
        audio.source = audio.gameObject.AddComponent<AudioSource>();
        audio.gratification = AudioClip.Create("gratification", 44100, 1, 44100, false);
        audio.swish = AudioClip.Create("swish", 22050, 1, 44100, false);
        root.SetActive(true);
    }

    static RaceInfoBar BuildInfoBar(MapPane map, Transform parent) {
        RaceInfoBar bar = Add<RaceInfoBar>("RaceInfoBar", parent);
        GameObject info = bar.raceInfoGroup = Node("RaceInfo", bar.transform);
        Transform t = info.transform;
        bar.fuelCostDisplay = Add<TextMesh>("FuelCost", t);
        bar.raceNameDisplay = Add<TMProLocalizedLabel>("Name", t);
        bar.raceDescriptionDisplay = Add<TMProLocalizedLabel>("Description", t);
        bar.pic = Add<SpriteRenderer>("Pic", t);

        RaceInfoDisplayGroup group = bar.infoDisplays = Add<RaceInfoDisplayGroup>("InfoDisplays", t);
        group.distanceGroup = Node("Distance", group.transform);
        group.distancePic = Add<SpriteRenderer>("Pic", group.distanceGroup.transform);
        group.difficultyGroup = Node("Difficulty", group.transform);
        group.difficultyPic = Add<SpriteRenderer>("Pic", group.difficultyGroup.transform);
        group.difficultyDisplay = Add<TMLocalizedLabel>("Label", group.difficultyGroup.transform);
        group.cashRewardGroup = Node("Cash", group.transform);
        group.cashRewardDisplay = Add<TextMesh>("Amount", group.cashRewardGroup.transform);
        group.premiumRewardGroup = Node("Premium", group.transform);
        group.premiumRewardDisplay = Add<TextMesh>("Amount", group.premiumRewardGroup.transform);

        DailyRaceCooldownDisplay cooldown = bar.raceCooldownDisplay = Add<DailyRaceCooldownDisplay>("Cooldown", t);
        cooldown.timeDisplay = Add<TextMesh>("Time", cooldown.transform);
        cooldown.label = Add<TMProLocalizedLabel>("Label", cooldown.transform);
        bar.raceGroupProgressBar = BuildProgressBar(t);

        RankChooser chooser = bar.rankChooser = Add<RankChooser>("RankChooser", t);
        chooser.control = map;
        chooser.spritesOff = Blanks("rankOff", 3);
        chooser.spritesOn = Blanks("rankOn", 3);
        chooser.items = new RankChooseItem[3];
        for (int i = 0; i < 3; i++) {
            RankChooseItem item = chooser.items[i] = Add<RankChooseItem>("Rank" + i, chooser.transform);
            item.transform.localPosition = new Vector3((i - 1) * 80, 0, 0);
            item.control = chooser;
            item.rank = (ZoneRaceData.Rank)i;
            item.pic = item.gameObject.AddComponent<SpriteRenderer>();
            item.pic.sharedMaterial = spriteMaterial;
            Button(item.gameObject, "ButtonAction");
        }

        bar.raceButton = Add<RaceButton>("RaceButton", t);
        bar.raceButton.target = map.gameObject;
        bar.raceButton.pic = bar.raceButton.gameObject.AddComponent<SpriteRenderer>();
        bar.raceButton.pic.sharedMaterial = spriteMaterial;
        Button(bar.raceButton.gameObject, "ClickAction", null, 120);

        bar.requirementGroup = Node("Requirement", t);
        bar.requirementLabelDisplay = Add<TMProLocalizedLabel>("Label", bar.requirementGroup.transform);
        bar.requirementDisplay = Add<TextMesh>("Value", bar.requirementGroup.transform);
        bar.rankingGroup = Node("Ranking", t);
        Button(bar.rankingGroup, "ShowRankWindowAction", bar.gameObject);
        bar.rankingGroupMultiplayer = Node("RankingMultiplayer", t);
        Button(bar.rankingGroupMultiplayer, "ShowRankWindowMultiplayerAction", bar.gameObject);

        bar.tierLockedInfoGroup = Node("TierLocked", bar.transform, false);
        bar.tierLockedInfoDisplay = Add<TMLocalizedLabel>("Label", bar.tierLockedInfoGroup.transform);
        bar.tierLockedInfoDisplay.localizationId = "map_tier_locked";
        bar.tierLockedPic = Add<SpriteRenderer>("Pic", bar.tierLockedInfoGroup.transform);
        return bar;
    }

    static ProgressBar BuildProgressBar(Transform parent) {
        ProgressBar progress = Add<ProgressBar>("ProgressBar", parent);
        progress.bar = Add<SpriteRenderer>("Bar", progress.transform).transform;
        progress.bar.localScale = new Vector3(200, 10, 1);
        return progress;
    }

    static RankingWindow BuildRankingWindow(string name, Transform parent, bool multi) {
        GameObject go = Node(name, parent, false);
        RankingWindow window = go.AddComponent<RankingWindow>();
        SetPrivate(window, "isMultiWindow", multi);
        window.body = Node("Body", go.transform).transform;
        window.characterPic = Add<SpriteRenderer>("Character", window.body);
        window.inactiveBG = Blank("inactiveBG");
        window.activeBG = Blank("activeBG");
        window.playerBG = Blank("playerBG");
        window.trophyGold = Blank("gold");
        window.trophySilver = Blank("silver");
        window.trophyBronze = Blank("bronze");
        window.itemParent = Node("Items", window.body).transform;
        window.items = new RankingWindowItem[5];
        for (int i = 0; i < 5; i++) {
            RankingWindowItem item = window.items[i] = Add<RankingWindowItem>("Item" + i, window.itemParent);
            item.transform.localPosition = new Vector3(0, (2 - i) * 60, 0);
            item.positionDisplay = Add<TextMeshPro>("Position", item.transform);
            item.nameDisplay = Add<TextMeshPro>("Name", item.transform);
            item.carDisplay = Add<TextMeshPro>("Car", item.transform);
            item.trophyDisplay = Add<SpriteRenderer>("Trophy", item.transform);
            item.underlay = Add<SpriteRenderer>("Underlay", item.transform);
        }
        window.particles = Add<ParticleSystem>("Particles", window.body);
        window.bar = BuildProgressBar(window.body);
        window.gratsGroup = Node("Grats", window.body);
        window.nonGratsGroup = Node("NonGrats", window.body);
        Button(Node("Button", window.body), "ButtonAction", go, 120);
        return window;
    }
}
