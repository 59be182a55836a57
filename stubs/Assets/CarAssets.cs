// Placeholder content (blank art) for the cars: car models, part groups, nitro flame, decal textures, the garage windows' items, and the car parts of the Menu and race scenes.
using MIVEFEN.Localization;
using UnityEngine;
using static GameAssets;

public static class CarAssets {
    static readonly string[] ModelIds = { "Car_12", "Car_21", "Car_33", "Car_49" };
    static readonly string[] PartGroupPaths = { "Car_12/SpoilerLow", "Car_12/SpoilerHigh", "Car_33/KitStreet" };
    static readonly string[] DecalTextures = { "tex_decal_stripes", "tex_decal_flames", "tex_decal_number" };
    const int PaintCount = 4;
    static readonly Color[] Paints = { Color.red, Color.blue, Color.white, Color.black };

    static readonly string[] PaintProperties = { "_Color0", "_Color1", "_DecalColor", "_DecalTex", "_AO_Tex", "_SceneMatteBrightness", "_FakeAO", "_RimColor" };

    public static void Register() {
        foreach (string id in ModelIds) {
            EngineHost.RegisterPrefab("Prefabs/" + id, BuildModel(id));
            EngineHost.RegisterPrefab("AO/tex_" + id + "_body_ao", Named(new Texture2D(4, 4), "tex_" + id + "_body_ao"));
        }
        foreach (string path in PartGroupPaths) {
            EngineHost.RegisterPrefab("PartGroups/" + path, BuildPartGroup(path));
        }
        foreach (string tex in DecalTextures) {
            EngineHost.RegisterPrefab("Decals/" + tex, Named(new Texture2D(4, 4), tex));
        }
        GameObject flame = Prefab("NitroFlame");
        flame.AddComponent<ParticleSystem>();
        EngineHost.RegisterPrefab("NitroFlame", flame);
        EngineHost.RegisterPrefab("Prefabs/ModelAnimData", BuildAnimData());

        GameObject swatch = Prefab("ColorPickerElement");
        swatch.AddComponent<ColorPickerElement>().sprite = swatch.AddComponent<SpriteRenderer>();
        EngineHost.RegisterPrefab("Prefabs/ColorPickerElement", swatch);

        GameObject item = Prefab("QuickUpgradesWindowItem");
        item.AddComponent<QuickUpgradesWindowItem>().pic = Add<SpriteRenderer>(item, "Pic");
        Button(item, "ClickAction");
        EngineHost.RegisterPrefab("Prefabs/QuickUpgradesWindowItem", item);

        MenuBuilders.Add(BuildMenu);
        RaceBuilders.Add(() => BuildMaterials(true));
    }

    static T Named<T>(T obj, string name) where T : Object {
        obj.name = name;
        return obj;
    }

    static Material Mat(string shader, params string[] props) {
        Shader s = Shader.Find(shader);
        s.DeclareProperties(props);
        return new Material(s);
    }

    static MeshRenderer Mesh(GameObject parent, string name, Material mat) {
        MeshRenderer r = Add<MeshRenderer>(parent, name);
        r.sharedMaterial = mat;
        return r;
    }

    static GameObject BuildModel(string modelId) {
        GameObject root = Prefab(modelId);
        CarModel model = root.AddComponent<CarModel>();
        GameObject body = Child(root, "Body");
        model.bodyGroup = body.transform;
        model.bodyGroupParrent = Child(body, "Paint");
        model.mattegroupParrent = Child(body, "Matte");
        model.glassGroupParrent = model.glass = Child(body, "Glass");
        model.wheelGroupParrent = Child(root, "Wheels");

        Material paint = Mat("Car/Paint", PaintProperties);
        Material matte = Mat("Car/Matte", "_IBL", "_Reflection", "_SceneMatteBrightness", "_FakeAO");
        model.colorableRenderers = new Renderer[] { Mesh(model.bodyGroupParrent, "Shell", paint), Mesh(model.bodyGroupParrent, "Hood", paint) };
        model.matteRenderers = new Renderer[] { Mesh(model.mattegroupParrent, "Bumpers", matte) };
        model.glassRenderers = new Renderer[] { Mesh(model.glassGroupParrent, "Windows", Mat("Car/Glass")) };
        model.interior = Child(body, "Interior");
        model.driver = Child(body, "Driver").transform;
        model.licenseRenderer = Mesh(body, "License", Mat("Car/Plate"));

        Material wheel = Mat("Car/Wheel", "_SceneMatteBrightness", "_RimColor");
        GameObject wheels = model.wheelGroupParrent;
        model.frontWheelGroupR = Child(wheels, "FrontGroupR").transform;
        model.frontWheelGroupL = Child(wheels, "FrontGroupL").transform;
        model.frontWheelR = Mesh(model.frontWheelGroupR.gameObject, "WheelFR", wheel).transform;
        model.frontWheelL = Mesh(model.frontWheelGroupL.gameObject, "WheelFL", wheel).transform;
        model.backWheels = Mesh(wheels, "WheelsBack", wheel).transform;
        Material blur = Mat("Car/WheelBlur", "_RimColor");
        model.blurRimR = Mesh(model.frontWheelR.gameObject, "BlurR", blur);
        model.blurRimB = Mesh(model.backWheels.gameObject, "BlurB", blur);
        model.wheelRenderers = new Renderer[] { model.frontWheelR.GetComponent<Renderer>(), model.frontWheelL.GetComponent<Renderer>(), model.backWheels.GetComponent<Renderer>() };

        Material flareMat = Mat("Car/Flare");
        model.flareR = Flare(body, "FlareR", flareMat);
        model.flareL = Flare(body, "FlareL", flareMat);
        model.flareGameRotationR = 10;
        model.flareGameRotationL = -10;
        model.flares = new Renderer[] { model.flareR, model.flareL, Flare(body, "BrakeFlare", flareMat) };
        Child(root, "flare");

        model.nitroEffectSlots = new GameObject[] { Child(body, "NitroSlotR"), Child(body, "NitroSlotL") };
        model.shadowInGame = Child(root, "ShadowInGame");
        model.shadowInGarage = Child(root, "ShadowInGarage");
        model.length = 4.2f;
        return root;
    }

    static Renderer Flare(GameObject parent, string name, Material mat) {
        MeshRenderer r = Mesh(parent, name, mat);
        r.gameObject.AddComponent<CarFlare>().flareRenderer = r;
        return r;
    }

    static GameObject BuildPartGroup(string path) {
        GameObject root = Prefab(path.Replace('/', '_'));
        CarModelPartGroup group = root.AddComponent<CarModelPartGroup>();
        Mesh(root, "Parts", Mat("Car/Matte"));
        group.nitroEffectSlots = new GameObject[] { Child(root, "NitroSlot") };
        return root;
    }

    static CarModelAnimation.DataGroup Anim(float time, float amplitude) {
        return new CarModelAnimation.DataGroup {
            curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 1), new Keyframe(1, 0)),
            time = time,
            amplitude = amplitude
        };
    }

    static GameObject BuildAnimData() {
        GameObject root = Prefab("ModelAnimData");
        CarModelAnimation anim = root.AddComponent<CarModelAnimation>();
        anim.rev = Anim(0.5f, -2f);
        anim.revInteria = Anim(0.6f, 1f);
        anim.start = Anim(1f, -4f);
        anim.shift = Anim(0.4f, 1.5f);
        anim.nitro = Anim(0.8f, -3f);
        anim.bodyBobbing = Anim(0.3f, 0.01f);
        anim.tiltMax = 5;
        return root;
    }

    static void BuildMaterials(bool inGame) {
        GameObject go = new GameObject("CarMaterials");
        CarMaterialHolder holder = go.AddComponent<CarMaterialHolder>();
        holder.inGarageMataterials = new Material[PaintCount];
        holder.inGameMataterials = new Material[PaintCount];
        for (int i = 0; i < PaintCount; i++) {
            holder.inGarageMataterials[i] = Named(Mat("Car/Paint", PaintProperties), "PaintGarage" + i);
            holder.inGameMataterials[i] = Named(Mat("Car/PaintInGame", PaintProperties), "PaintGame" + i);
            Color c = Paints[i];
            holder.inGarageMataterials[i].SetColor("_Color0", c);
            holder.inGameMataterials[i].SetColor("_Color0", c);
        }
        holder.glassInGarage = Named(Mat("Car/Glass"), "GlassGarage");
        holder.glassInGame = Named(Mat("Car/Glass"), "GlassGame");
        holder.matteInGarage = Named(Mat("Car/Matte"), "MatteGarage");
        holder.matteInGame = Named(Mat("Car/Matte"), "MatteGame");
        holder.matteInGarage.SetTexture("_IBL", Named(new Texture2D(4, 4), "ibl_garage"));
        holder.matteInGame.SetTexture("_IBL", Named(new Texture2D(4, 4), "ibl_game"));
        holder.wheelsInGarage = Named(Mat("Car/Wheel"), "WheelsGarage");
        holder.wheelsInGame = Named(Mat("Car/Wheel"), "WheelsGame");

        ShaderGlobalAttributes atts = go.AddComponent<ShaderGlobalAttributes>();
        atts.attribute1 = inGame ? 0.8f : 1.2f;
        atts.attribute2 = inGame ? 0.5f : 0.7f;
        atts.color1 = inGame ? new Color(0.5f, 0.5f, 0.5f) : Color.white;
    }

    static Transform Pivot(GameObject root, string name, float camHeight) {
        GameObject pivot = Child(root, name, 0, 0, 0, false);
        Add<Camera>(pivot, "Camera", -4, camHeight);
        return pivot.transform;
    }

    static void BuildMenu() {
        BuildMaterials(false);

        GameObject showcaseGo = Prefab("CarShowcase");
        CarShowcase showcase = showcaseGo.AddComponent<CarShowcase>();
        showcase.spawnPoint = Child(showcaseGo, "SpawnPoint").transform;
        showcase.cameraPivot = Pivot(showcaseGo, "CustomizePivot", 1.2f);
        showcase.cameraPivot2 = Pivot(showcaseGo, "DealerPivot", 1.6f);
        showcase.dealerSpawnPosition = new Vector3(0, 0, 2);
        showcase.dealerSpawnEulers = new Vector3(0, 150, 0);
        showcase.customizeSpawnPosition = Vector3.zero;
        showcase.customizeSpawnEulers = new Vector3(0, 210, 0);
        showcase.rotationSpeedFactor = 120;
        showcase.camDistances = new CarShowcase.distToCarID[] {
            new CarShowcase.distToCarID { ID = "car_01", distance = 4.5f, addHight = 0.3f },
            new CarShowcase.distToCarID { ID = "car_03", distance = 5.5f, addHight = 0.6f }
        };
        showcase.SetForCustomize();
        // Between the panes' lists (bottom strip), their buttons (right column) and the menu bar.
        GameObject dragArea = Child(showcaseGo, "DragArea", -130, 20, 50);
        dragArea.AddComponent<BoxCollider>().size = new Vector3(1660, 800, 1);
        dragArea.AddComponent<CarShowcaseDragger>().carShowcase = showcase;
        showcaseGo.SetActive(true);

        GameObject previewGo = Prefab("CarPreviewGenerator");
        CarPreviewGenerator preview = previewGo.AddComponent<CarPreviewGenerator>();
        Set(preview, "cam", Add<Camera>(previewGo, "PreviewCamera"));
        Set(preview, "spawnPoint", Child(previewGo, "SpawnPoint").transform);
        preview.rtSizeX = 256;
        preview.rtSizeY = 128;
    }

    static ColoredBar Bar(GameObject parent, string name) {
        ColoredBar bar = Add<ColoredBar>(parent, name);
        bar.mainBar = Child(bar.gameObject, "Main").transform;
        bar.secondaryBar = Child(bar.gameObject, "Secondary").transform;
        bar.tertiaryBar = Child(bar.gameObject, "Tertiary").transform;
        return bar;
    }

    public static QuickUpgradesWindow BuildQuickUpgradesWindow() {
        GameObject go = Prefab("QuickUpgradesWindow");
        QuickUpgradesWindow window = go.AddComponent<QuickUpgradesWindow>();
        go.transform.localPosition = new Vector3(0, 0, -20);
        window.slots = new Transform[7];
        window.dots = new Transform[7];
        for (int i = 0; i < 7; i++) {
            window.slots[i] = Child(go, "Slot" + i, i * 80 - 240, 200).transform;
            window.dots[i] = Child(go, "Dot" + i, i * 80 - 270, 200).transform;
        }
        StatDisplayGroup stats = Add<StatDisplayGroup>(go, "Stats");
        stats.powerBar = Bar(stats.gameObject, "Power");
        stats.massBar = Bar(stats.gameObject, "Mass");
        stats.gripBar = Bar(stats.gameObject, "Grip");
        stats.nitroBar = Bar(stats.gameObject, "Nitro");
        stats.shiftBar = Bar(stats.gameObject, "Shift");
        stats.ratingDisplay = Add<TextMesh>(stats.gameObject, "Rating");
        window.statGroup = stats;
        window.requirementDisplay = Add<TextMesh>(go, "Requirement");
        window.difficultyDisplay = Add<TMLocalizedLabel>(go, "Difficulty");
        window.difficultyPic = Add<SpriteRenderer>(go, "DifficultyPic");
        window.raceButton = Add<RaceButton>(go, "RaceButton", 0, -260);
        window.raceButton.target = go;
        window.raceButton.pic = window.raceButton.gameObject.AddComponent<SpriteRenderer>();
        Button(window.raceButton.gameObject, "ClickAction");
        return window;
    }
}
