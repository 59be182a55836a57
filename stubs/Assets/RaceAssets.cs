// Placeholder content (blank art) for the race: the race scene's layout (HUD, pause window, tutorial prompts, both cars, cameras, track, graphics settings) and the prefabs it spawns.
using System.Linq;
using MIVEFEN.LightmapHelper;
using MIVEFEN.Localization;
using UnityEngine;
using static GameAssets;

/// <summary>
/// Register registers the finished overlay, the finished sound, the loader and the track as prefabs
/// with EngineHost, then adds BuildRace to RaceBuilders. BuildRace instantiates whatever
/// Resources.Load returns for TrackPath, the path under which RegisterTrack registers the track.
/// BuildRace places the two CarHolders in mirrored lanes, at PlayerLane and its negation, and hands
/// the cameras, track and HUD parts to RaceControl and RaceUI. Touch positions are in screen pixels
/// and are shifted so that the screen centre becomes the origin. The clock, nitro clock and
/// progress bars stay inactive while their components are wired, so Unity runs their Awake only
/// after every field is set.
/// </summary>
public static class RaceAssets {
    // Screen positions (pixels, 1920x1080) of the controls, for a player's touches.
    public static readonly Vector2 Throttle = new Vector2(200, 200), GearUp = new Vector2(1720, 200),
        Nitro = new Vector2(1720, 500), PauseButton = new Vector2(1820, 1000), Center = new Vector2(960, 540),
        Left = new Vector2(660, 540), Right = new Vector2(1260, 540), Below = new Vector2(960, 240);
    public const string TrackPath = "Race/Track";
    // The player's lane and the distances (metres) of the animation triggers beside it.
    public const float PlayerLane = -2;
    public static readonly float[] TriggerPlaces = { 60, 250 };

    public static void Register() {
        EngineHost.RegisterPrefab("Prefabs/RaceFinishedOverlay", BuildFinishedOverlay());
        GameObject sound = Prefab("RaceFinishedSound");
        sound.AddComponent<AudioSource>().clip = Clip("finished");
        EngineHost.RegisterPrefab("Prefabs/RaceFinishedSound", sound);
        GameObject loader = Prefab("RaceLoader");
        loader.AddComponent<RaceLoader>().multiplayerBox = OpponentBox(loader, "OpponentBox", true).gameObject;
        EngineHost.RegisterPrefab(RaceLoader.PrefabPath, loader);
        RegisterTrack();
        RaceBuilders.Add(BuildRace);
    }

    static Material Mat(string name) {
        return new Material(Shader.Find("Unlit/Transparent")) { name = name };
    }

    static GameObject Quad(GameObject parent, string name, bool active = true) {
        GameObject go = Child(parent, name, 0, 0, 0, active);
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
        return go;
    }

    static TextMesh Text(GameObject parent, string name, float x = 0, float y = 0) {
        return Add<TextMesh>(parent, name, x, y);
    }

    // A touch area of the given screen size at a screen position; z orders it towards the camera.
    static T Touch<T>(GameObject parent, string name, Vector2 screen, float size, float z, GameObject target = null, string method = null) where T : MultiTouchable {
        return Button<T>(Child(parent, name, screen.x - 960, screen.y - 540, z), method, target, size);
    }

    static GameObject Blocker(GameObject parent, float z) {
        GameObject go = Child(parent, "Blocker", 0, 0, z);
        go.AddComponent<BoxCollider>().size = new Vector3(1920, 1080, 1);
        return go;
    }

    static CircularColoredBar Ring(GameObject parent, string name) {
        CircularColoredBar bar = Add<CircularColoredBar>(parent, name);
        bar.ring = Quad(bar.gameObject, "Ring").GetComponent<Renderer>();
        return bar;
    }

    static MultiplayerOpponentBox OpponentBox(GameObject parent, string name, bool isLoader) {
        GameObject go = Child(parent, name, 0, 0, 0, false);
        MultiplayerOpponentBox box = go.AddComponent<MultiplayerOpponentBox>();
        box.isLoader = isLoader;
        box.nameLabel = Add<TextMeshBox>(go, "Name");
        box.nameLabel.display = Text(box.nameLabel.gameObject, "Text");
        box.nameLabel.display.font = new Font("Placeholder");
        box.position = Text(go, "Position");
        box.carName = Text(go, "CarName");
        Set(box, "avatarDisplay", Quad(go, "Avatar").GetComponent<MeshRenderer>());
        Set(box, "avatarPlaceholderTex", new Texture2D(4, 4));
        return box;
    }

    static GameObject BuildFinishedOverlay() {
        GameObject root = Prefab("RaceFinishedOverlay");
        RaceFinishedOverlay overlay = root.AddComponent<RaceFinishedOverlay>();
        overlay.car = Child(root, "Car").transform;
        overlay.carFromPoint = Child(root, "CarFrom", -20).transform;
        overlay.carToPoint = Child(root, "CarTo").transform;
        overlay.spinGroup = Child(root, "Spin").transform;
        overlay.loader = Child(root, "Loader");
        overlay.resultPic = Add<SpriteRenderer>(overlay.spinGroup.gameObject, "Result");
        overlay.winSprite = Blank("win");
        overlay.loseSprite = Blank("lose");
        overlay.winDailySprite = Blank("win_daily");
        overlay.loseDailySprite = Blank("lose_daily");
        overlay.dailyScale = 0.8f;
        overlay.dailyRotation = 8;
        return root;
    }

    static CarHolder Holder(GameObject root, string name, float x, bool isPlayer) {
        GameObject go = Child(root, name, x);
        CarAudio audio = Add<CarAudio>(go, "Audio");
        audio.engine = audio.gameObject.AddComponent<AudioSource>();
        audio.engine.clip = Clip("engine");
        audio.effects = audio.gameObject.AddComponent<AudioSource>();
        audio.siren = audio.gameObject.AddComponent<AudioSource>();
        audio.siren.clip = Clip("siren");
        audio.gearShiftClip = Clip("shift");
        audio.exhaustClip = Clip("exhaust");
        audio.wheelspinClip = Clip("wheelspin");
        audio.nitroClips = new[] { Clip("nitro0"), Clip("nitro1"), Clip("nitro2") };
        go.layer = 2;
        BoxCollider body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.75f, 0);
        body.size = new Vector3(2, 1.5f, 4);
        CarHolder holder = go.AddComponent<CarHolder>();
        holder.isPlayer = isPlayer;
        holder.carAudio = audio;
        holder.nitroParticles = Add<ParticleSystem>(go, "NitroParticles");
        return holder;
    }

    static void BuildRace() {
        GameObject root = Prefab("Race");
        MTouchSCamController input = TouchCamera(root);
        GameObject worldCamera = Child(root, "RaceCamera");
        worldCamera.AddComponent<Camera>();
        worldCamera.tag = "MainCamera";

        RaceControl control = Child(root, "RaceControl").AddComponent<RaceControl>();
        control.raceCamera = worldCamera.transform;
        control.playerCar = Holder(root, "PlayerCar", PlayerLane, true);
        control.opponentCar = Holder(root, "OpponentCar", -PlayerLane, false);
        GameObject track = Object.Instantiate(Resources.Load<GameObject>(TrackPath), root.transform);
        control.roadSwapper = track.GetComponent<RoadTextureSwapper>();
        control.shaderGlobals = BuildShaderGlobals(root);

        GameObject hud = Child(root, "RaceUI");
        control.ui = BuildHud(hud, control, input);
        hud.AddComponent<HorizontalUIScaler>().designRatio = 16f / 9f;
        root.SetActive(true);
    }

    static ShaderGlobalVariableSetter BuildShaderGlobals(GameObject root) {
        ShaderGlobalVariableSetter globals = Add<ShaderGlobalVariableSetter>(root, "ShaderGlobals");
        globals.availableQualities = new[] { Graphics(Quality.Low, 0.01f, 150), Graphics(Quality.High, 0.03f, 400) };
        globals._TileCount = 8;
        globals._TileSize = 256;
        globals._TilemapDimension = 2048;
        globals._LightMapExposure = 1;
        globals._Lighting = true;
        return globals;
    }

    static ShaderGlobalVariableSetter.GraphicSettings Graphics(Quality quality, float fog, float fogStop) {
        return new ShaderGlobalVariableSetter.GraphicSettings { quality = quality, fogValue = fog, fogClamp = 0.8f, fogHeight = 0.01f,
            fogStop = fogStop, fogColorBottom = "_FogColorBottom", color1 = new Color(0.5f, 0.5f, 0.5f), fogColorTop = "_FogColorTop", color2 = Color.white,
            CubemapRef = "_ReflectionCube", Cubemap = new Cubemap(), TextureRef = "_SkyTex", Texture = new Texture2D(4, 4) };
    }

    static GameObject Mesh(GameObject parent, string name, float x, float z, Material mat) {
        GameObject go = Child(parent, name, x, 0, z);
        go.AddComponent<MeshRenderer>().sharedMaterial = mat;
        return go;
    }

    /// <summary>
    /// The track as the editor leaves it in the scene: road pieces and houses (two LOD levels) every 100 m,
    /// LODs set by resetLODGroups, modules analysed by ModulBuilder with their combiners' lists filled, the unlightmapped
    /// renderers listed by the ModuleExplorer, the SceneBuilder's LOD distances per quality; the road's texture swapper,
    /// layered details, and animation triggers beside the player's lane.
    /// </summary>
    static void RegisterTrack() {
        GameObject track = Prefab("Track");
        Material asphalt = new Material(Shader.Find("Road")) { name = "Asphalt" }, houses = new Material(Shader.Find("Houses")) { name = "Houses" };
        track.AddComponent<RoadTextureSwapper>().groups = new[] { new RoadTextureSwapper.TextureSwapGroup {
            mat = asphalt, normalTexture = new Texture2D(4, 4) { name = "asphalt" }, blurredTexture = new Texture2D(4, 4) { name = "asphalt_blur" } } };
        track.AddComponent<ActivateLayer>().layer_04 = false;
        for (int layer = 12; layer <= 15; layer++) Child(track, "Details" + layer).layer = layer;

        GameObject road = Child(track, "Road");
        for (int z = 0; z < 1000; z += 100) {
            Mesh(road, "Asphalt" + z, 0, z, asphalt);
            GameObject house = Child(road, "House" + z, z % 200 == 0 ? -30 : 120, 0, z + 50);
            house.AddComponent<LODGroup>();
            Mesh(house, "LOD0", 0, 0, houses).AddComponent<LightmapSetter>();
            Mesh(house, "LOD1", 0, 0, houses).AddComponent<LightmapSetter>();
        }
        resetLODGroups lods = road.AddComponent<resetLODGroups>();
        lods.screenRelativeTransitionPerc = new[] { 60f, 20f };
        ModulBuilder builder = Add<ModulBuilder>(track, "Modules");
        builder.gameObject.AddComponent<ModuleExplorer>().renderersWithoutLS = road.GetComponentsInChildren<Renderer>(true).Where(r => !r.GetComponent<LightmapSetter>()).ToList();
        track.AddComponent<SceneBuilder>().settings = new[] { new SceneBuilder.GraphicSettings { quality = Quality.Low, distancesForLod = new[] { 50f } },
            new SceneBuilder.GraphicSettings { quality = Quality.High, distancesForLod = new[] { 50f, 200f } } };
        Set(builder, "settingsLvl", new[] { new ModulBuilder.GraphicSettings { moduleSize = new Vector3(0, 0, 100), distancesForLod = new[] { 50f, 200f },
            rootGO = new[] { road }, RootGOToRemove = new GameObject[0] }, null, null });

        foreach (float z in TriggerPlaces) {
            RaceAnimationTrigger trigger = Child(track, "Trigger" + z, PlayerLane - 6, 0, z).AddComponent<RaceAnimationTrigger>();
            trigger.gameObject.layer = 2;
            BoxCollider box = trigger.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(6, 0, 0);
            box.size = new Vector3(4, 4, 2);
            Animation wave = Add<Animation>(trigger.gameObject, "Crowd");
            wave.clip = new AnimationClip { name = "wave" };
            wave.clip.SetCurve("", typeof(Transform), "localScale.y", AnimationCurve.Linear(0, 1, 1, 2));
            trigger.animations = new[] { wave };
            trigger.particleSystems = new[] { Add<ParticleSystem>(trigger.gameObject, "Confetti") };
        }

        EngineHost.RegisterPrefab(TrackPath, track);
        lods.ResetInChildren();
        builder.AnalyzeScene();
        foreach (Module module in builder.GetComponentsInChildren<Module>()) {
            module.moduleCombiner.matInModule = new System.Collections.Generic.List<Material> { houses };
            module.moduleCombiner.combinedMesh.Add(new MeshCombiner.CombineData { child = module.moduleObjects });
        }
    }

    static RaceUI BuildHud(GameObject hud, RaceControl control, MTouchSCamController input) {
        RaceTutorialElements tutorial = BuildTutorial(hud);
        GameObject noPause = Child(hud, "NoPause", 0, 0, 0, false);
        RaceClock clock = BuildClock(hud);
        RaceNitro nitro = BuildNitroClock(hud);
        RaceCountdown countdown = BuildCountdown(hud);
        RaceProgressBar playerBar = ProgressBar(hud, "PlayerProgress", 480), opponentBar = ProgressBar(hud, "OpponentProgress", 440);
        TextMesh time = Text(hud, "Time", 0, 400);
        GameObject overlay = Quad(hud, "Overlay", false), fade = Quad(hud, "FadeOverlay", false);
        GameObject reflection = Quad(hud, "TownReflection");
        FinishDisplay finish = Child(hud, "FinishDisplay", 0, 0, 0, false).AddComponent<FinishDisplay>();
        finish.winLabel = Child(finish.gameObject, "Win");
        finish.loseLabel = Child(finish.gameObject, "Lose");
        finish.timeDisplay = Text(finish.gameObject, "Time");
        GameObject bars = Child(hud, "MultiplayerBars", 0, 0, 0, false);
        MultiplayerOpponentBox playerBox = OpponentBox(bars, "PlayerBox", false), opponentBox = OpponentBox(bars, "OpponentBox", false);
        playerBox.gameObject.SetActive(true);
        opponentBox.gameObject.SetActive(true);

        RaceUI ui = hud.AddComponent<RaceUI>();
        ui.control = control;
        ui.input = input;
        ui.throttle = Touch<RaceUIBoolButton>(hud, "Throttle", Throttle, 300, 0);
        ui.nitroButton = Touch<NitroButton>(hud, "Nitro", Nitro, 200, 0, hud, "NitroAction");
        ui.nitroButton.display = ui.nitroButton.gameObject.AddComponent<SpriteRenderer>();
        ui.nitroButton.stateSprites = Blanks("nitro", 2);
        ui.nitroButton.disabledSprite = Blank("nitro_disabled");
        ui.gearUp = Touch<ShiftButton>(hud, "GearUp", GearUp, 300, 0, hud, "GearUpAction");
        ui.gearUp.underlay = Add<SpriteRenderer>(ui.gearUp.gameObject, "Underlay");
        ui.gearUp.glowUnderlay = Add<SpriteRenderer>(ui.gearUp.gameObject, "Glow");
        ui.gearUp.pressedSprites = Blanks("shift_pressed", 4);
        ui.gearUp.releasedSprites = Blanks("shift_released", 4);
        ui.gearUp.glowSprites = Blanks("shift_glow", 4);
        ui.pauseButton = Touch<RaceUIButton>(hud, "Pause", PauseButton, 120, 0, hud, "PauseAction").gameObject;
        ui.skipIntroCollider = Touch<MultiTouchButton>(hud, "SkipIntro", Center, 2000, 10, hud, "SkipIntroAction").gameObject;
        ui.clock = clock;
        ui.nitroClock = nitro;
        ui.countdown = countdown;
        ui.playerProgressBar = playerBar;
        ui.opponentProgressBar = opponentBar;
        ui.timeDisplay = time;
        ui.pauseWindow = BuildPauseWindow(hud, ui);
        ui.overlay = overlay;
        ui.overlayMat = overlay.GetComponent<Renderer>().sharedMaterial;
        ui.fadeOverlay = fade;
        ui.finishDisplay = finish;
        ui.townReflectionObjects = new[] { reflection };
        ui.townReflectionMats = new[] { reflection.GetComponent<Renderer>().sharedMaterial };
        ui.multiplayerBars = bars;
        ui.playerBox = playerBox;
        ui.opponentBox = opponentBox;
        ui.noPause = noPause;
        foreach (MultiTouchButton button in tutorial.GetComponentsInChildren<MultiTouchButton>(true)) button.target = hud;
        return ui;
    }

    static RaceTutorialElements BuildTutorial(GameObject hud) {
        RaceTutorialElements t = Child(hud, "Tutorial").AddComponent<RaceTutorialElements>();
        foreach (string prompt in new[] { "rev", "shift", "keepGreen", "perfectEssential", "tooFast", "tooFastTap", "gearShiftReminder",
            "shortTooFast", "shortTooLate", "nitro", "tutorialRestartPopup" })
            Set(t, prompt, Child(t.gameObject, prompt, 0, 0, 0, false));
        Touch<MultiTouchButton>(t.tooFastTap, "Continue", Center, 2000, -30, null, "TutorialEarlyNoticeHide");
        Blocker(t.tutorialRestartPopup, -30);
        t.tutorialPopupText = Add<TMProLocalizedLabel>(t.tutorialRestartPopup, "Text");
        t.tutorialPopupButton = Touch<MultiTouchButton>(t.tutorialRestartPopup, "Button", Below, 200, -31);
        return t;
    }

    static RaceClock BuildClock(GameObject hud) {
        GameObject go = Child(hud, "Clock", 0, -300);
        go.SetActive(false);
        RaceClock clock = go.AddComponent<RaceClock>();
        clock.arrow = Child(go, "Arrow").transform;
        clock.arrowMinAngle = 135;
        clock.arrowMaxAngle = -135;
        clock.gearDisplay = Text(go, "Gear");
        clock.speedDisplays = new[] { Text(go, "Speed0"), Text(go, "Speed1"), Text(go, "Speed2") };
        clock.shiftBar = Ring(go, "ShiftBar");
        clock.shiftDisplay = Add<ShiftDisplay>(go, "ShiftDisplay");
        foreach (string label in new[] { "early", "perfect", "late" })
            Set(clock.shiftDisplay, label, Child(clock.shiftDisplay.gameObject, label, 0, 0, 0, false));
        clock.inactiveColors = new[] { Color.white, Color.white, Color.white };
        clock.activeColors = new[] { Color.yellow, Color.green, Color.red };
        clock.perfectColorFrom = new Color(0, 0.5f, 0);
        clock.perfectColorTo = Color.green;
        clock.wheelspinGlow = Child(go, "WheelspinGlow", 0, 0, 0, false);
        clock.arrowTrail = Add<SpriteRenderer>(clock.arrow.gameObject, "Trail");
        clock.perfectPointPivot = Child(go, "PerfectPivot").transform;
        clock.perfectPoint = Child(clock.perfectPointPivot.gameObject, "PerfectPoint", 0, 120).transform;
        go.SetActive(true);
        return clock;
    }

    static RaceNitro BuildNitroClock(GameObject hud) {
        GameObject go = Child(hud, "NitroClock", 300, -300);
        go.SetActive(false);
        RaceNitro nitro = go.AddComponent<RaceNitro>();
        nitro.arrow = Child(go, "Arrow").transform;
        nitro.arrowMinAngle = 90;
        nitro.arrowMaxAngle = -90;
        nitro.nitroBar = Ring(go, "NitroBar");
        nitro.particles = Add<ParticleSystem>(go, "Particles");
        nitro.nitroGlow = Child(go, "Glow");
        nitro.arrowTrail = Add<SpriteRenderer>(nitro.arrow.gameObject, "Trail");
        go.SetActive(true);
        return nitro;
    }

    static RaceCountdown BuildCountdown(GameObject hud) {
        RaceCountdown countdown = Child(hud, "Countdown", 0, 100, 0, false).AddComponent<RaceCountdown>();
        countdown.display = Add<SpriteRenderer>(countdown.gameObject, "Display");
        string[] names = { "3", "2", "1", "GO" };
        countdown.countGroups = new RaceCountdown.CountGroup[names.Length];
        for (int i = 0; i < names.Length; i++)
            countdown.countGroups[i] = new RaceCountdown.CountGroup { sprite = Blank(names[i]), time = (i - 3) * 1000 };
        return countdown;
    }

    static RaceProgressBar ProgressBar(GameObject hud, string name, float y) {
        GameObject go = Child(hud, name, 0, y);
        go.SetActive(false);
        RaceProgressBar bar = go.AddComponent<RaceProgressBar>();
        bar.indicator = Child(go, "Indicator").transform;
        bar.bar = Quad(go, "Bar").transform;
        bar.start = -400;
        bar.end = 400;
        bar.maxBarLength = 800;
        go.SetActive(true);
        return bar;
    }

    // A group of the pause window with its buttons at Left, Center, Right and Below, in that order.
    static GameObject Group(GameObject window, string name, bool active, params string[] methods) {
        GameObject group = Child(window, name, 0, 0, 0, active);
        Vector2[] places = { Left, Center, Right, Below };
        for (int i = 0; i < methods.Length; i++)
            if (methods[i] != null) Touch<MultiTouchButton>(group, methods[i], places[i], 200, -20, window, methods[i]);
        return group;
    }

    static RacePauseWindow BuildPauseWindow(GameObject hud, RaceUI ui) {
        GameObject go = Child(hud, "PauseWindow", 0, 0, 0, false);
        RacePauseWindow w = go.AddComponent<RacePauseWindow>();
        w.control = ui;
        Blocker(go, -10);
        w.mainGroup = Group(go, "Main", true, "QuitAction", "RestartAction", "ResumeAction");
        w.quitButton = w.mainGroup.transform.GetChild(0);
        w.restartButton = w.mainGroup.transform.GetChild(1);
        w.resumeButton = w.mainGroup.transform.GetChild(2);
        w.fuelGroup = Group(go, "Fuel", false, "ExtendAction", "FreeFuelAction", "RefillAction", "CloseAction");
        w.extendButton = w.fuelGroup.transform.GetChild(0).gameObject;
        w.freeFuelbutton = w.fuelGroup.transform.GetChild(1).gameObject;
        w.confirmShopGroup = Group(go, "ConfirmShop", false, "CancelShopAction", null, "ConfirmShopAction");
        w.confirmRestartGroup = Group(go, "ConfirmRestart", false, "CancelRestartAction", null, "ConfirmRestartAction");
        w.noVidGroup = Group(go, "NoVideo", false, null, "CloseNoVideo");
        return w;
    }
}
