using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using Gfx = ShaderGlobalVariableSetter.GraphicSettings;

public class WidgetTests {
    static T Add<T>(string name, Transform parent = null, float x = 0, float z = 0) where T : Component {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, 0, z);
        return go.AddComponent<T>();
    }

    static AnimationClip Clip(string name) {
        var clip = new AnimationClip { name = name };
        clip.SetCurve("", typeof(Transform), "localScale.x", AnimationCurve.Linear(0, 0, 1, 1));
        return clip;
    }

    [Fact]
    public void CompactListCentresDimsAndReportsItems() {
        EngineHost.Reset();
        var prefab = new GameObject("Item");
        prefab.SetActive(false);
        prefab.AddComponent<CompactListItem>().pic = Add<SpriteRenderer>("Pic", prefab.transform);
        prefab.AddComponent<MultiTouchButton>().methodToCall = "PressedAction";
        EngineHost.RegisterPrefab("Test/CompactItem", prefab);
        var list = Add<CompactList>("List");
        list.itemPrefab = prefab;
        string pressed = null;
        list.SetItemPressedAction(id => pressed = id);

        list.Create(new[] { "a", "b", "c", "d" });
        list.SetItemActive("c");
        list.items[1].GetComponent<MultiTouchButton>().OnTouchUp(Vector2.zero);

        Assert.Equal(new[] { -100f, -50f, 0f, 50f }, list.items.Select(i => i.transform.localPosition.x));
        Assert.Equal(new[] { 0.5f, 0.5f, 1f, 0.5f }, list.items.Select(i => i.pic.color.a));
        Assert.Equal("b", pressed);
        list.ClearExisting();
        EngineHost.Step(0.02f);
        Assert.Equal(0, list.transform.childCount + list.items.Count);
    }

    [Fact]
    public void BarsAndProfileRowsShowValues() {
        EngineHost.Reset();
        var root = new GameObject("Stats");
        root.SetActive(false);
        var bar = root.AddComponent<ColoredBar>();
        bar.mainBar = Add<Transform>("Main", root.transform, 10);
        bar.mainBar.localScale = new Vector3(100, 2, 1);
        bar.secondaryBar = Add<Transform>("Second", root.transform);
        bar.tertiaryBar = Add<Transform>("Third", root.transform);
        bar.Set(0.5f, 0.2f, 0.1f);
        Assert.Equal(new Vector3(50, 2, 1), bar.mainBar.localScale);
        Assert.Equal(new[] { 60f, 20f, 80f, 10f }, new[] { bar.secondaryBar, bar.tertiaryBar }.SelectMany(t => new[] { t.localPosition.x, t.localScale.x }));
        bar.Set(1f);
        Assert.Equal(new[] { 100f, 0f, 0f }, new[] { bar.mainBar, bar.secondaryBar, bar.tertiaryBar }.Select(t => t.localScale.x));

        var car = Add<ProfileCarItem>("Car");
        TextMesh[] texts = { car.nameDisplay = Add<TextMesh>("N"), car.ratingDisplay = Add<TextMesh>("R"), car.bestTimeDisplay = Add<TextMesh>("B") };
        car.Set("Coupe", "B", "12.5");
        car.Set("Roadster", "A");
        Assert.Equal(new[] { "Roadster", "A", "12.5" }, texts.Select(t => t.text));
        var tier = Add<ProfileTierItem>("Tier");
        tier.quarterTimeDisplay = Add<TextMeshPro>("Q");
        tier.halfTimeDisplay = Add<TextMeshPro>("H");
        tier.SetTimes("11.2", "17.9");
        Assert.Equal("11.2 17.9", tier.quarterTimeDisplay.text + " " + tier.halfTimeDisplay.text);
    }

    [Fact]
    public void TextMeshBoxFitsWithDotsAndRetriesForGlyphs() {
        EngineHost.Reset();
        var box = Add<TextMeshBox>("Box");
        box.display = box.gameObject.AddComponent<TextMesh>();
        box.display.font = new Font("Sans");
        box.fitInWidth = 5;
        box.SetText("Hello World");
        Assert.Equal("Hell...", box.display.text);
        box.fitInWidth = 7;
        box.display.font.missingGlyphs = "W";
        box.SetText("Hi World");
        Assert.Equal("Hi World", box.display.text);
        box.display.font.missingGlyphs = "";
        EngineHost.Step(0.6f);
        Assert.Equal("Hi Wor...", box.display.text);
    }

    [Fact]
    public void CheckboxGroupLaysOutAndAnimatesNext() {
        EngineHost.Reset();
        var group = Add<CheckboxGroup>("Checks");
        group.checkmarks = new[] { Add<SpriteRenderer>("0"), Add<SpriteRenderer>("1"), Add<SpriteRenderer>("2") };
        group.checkboxes = group.checkmarks.Select(m => m.gameObject).ToArray();
        group.animClip = Clip("pop");
        group.Set(2, 1);
        Assert.Equal(new[] { -45f, 45f }, group.checkboxes.Take(2).Select(b => b.transform.localPosition.x));
        Assert.Equal(new[] { true, true, false }, group.checkboxes.Select(b => b.activeSelf));
        Assert.Equal(new[] { true, false, false }, group.checkmarks.Select(m => m.enabled));

        group.AnimateForNext(0.2f);
        EngineHost.Step(0.1f);
        Assert.Null(group.checkboxes[1].GetComponent<Animation>());
        EngineHost.Step(0.15f);
        var anim = group.checkboxes[1].GetComponent<Animation>();
        Assert.True(anim.isPlaying);
        Assert.Equal(2f, anim["pop"].speed);
    }

    [Fact]
    public void SceneToolsRebuildLODsAndCombineModules() {
        EngineHost.Reset();
        var mat = new Material(Shader.Find("Road")) { name = "road" };
        var track = new GameObject("Track");
        track.SetActive(false);
        Transform road = Add<Transform>("Road", track.transform);
        LODGroup Group(string name, float x, float z, params string[] children) {
            var g = Add<LODGroup>(name, road, x, z);
            foreach (string c in children) Add<MeshRenderer>(c, g.transform).sharedMaterial = mat;
            return g;
        }
        var house = Group("HouseA", 20, 10, "A_LOD0", "A_LOD1");
        Group("HouseB", 80, 150, "B_LOD0", "B_LOD1");
        var gap = Group("Tree", 500, 0, "LOD0", "LOD2");
        var plain = Group("Sign", 600, 0, "a", "b");
        Add<MeshRenderer>("Lamp", road, 0, 250).sharedMaterial = mat;
        var lodTool = road.gameObject.AddComponent<resetLODGroups>();
        lodTool.screenRelativeTransitionPerc = new[] { 60f, 30f, 10f };
        var builder = Add<ModulBuilder>("Builder", track.transform);
        typeof(ModulBuilder).GetField("settingsLvl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(builder, new[] {
            new ModulBuilder.GraphicSettings { moduleSize = new Vector3(0, 0, 100), distancesForLod = new[] { 50f, 100f, 200f },
                rootGO = new[] { road.gameObject }, RootGOToRemove = new GameObject[0] }, null, null });
        // The analysis runs on the scene as an asset, as in the editor; Instantiate then plays it.
        EngineHost.RegisterPrefab("Test/Track", track);

        lodTool.ResetInChildren();
        LOD[] a = house.GetLODs();
        Assert.Equal(new[] { 0.6f, 0.3f }, a.Select(l => l.screenRelativeTransitionHeight));
        Assert.Equal("A_LOD1", a[1].renderers.Single().name);
        Assert.Equal(new[] { 1, 0, 1 }, gap.GetLODs().Select(l => l.renderers.Length));
        Assert.Equal(new[] { "a", "b" }, plain.GetLODs().Single().renderers.Select(r => r.name));

        builder.AnalyzeScene();
        var modules = builder.GetComponentsInChildren<Module>();
        Assert.Equal(new[] { "Lamp", "B_LOD1", "A_LOD0" }, modules.Select(m => m.moduleObjects.Single().name));
        foreach (var m in modules) {
            m.moduleCombiner.matInModule = new List<Material> { mat };
            m.moduleCombiner.combinedMesh.Add(new MeshCombiner.CombineData { child = m.moduleObjects });
        }

        var scene = Object.Instantiate(track);
        EngineHost.Step(0.02f);
        var built = scene.GetComponentsInChildren<Module>();
        Assert.False(scene.transform.Find("Road"));
        for (int i = 0; i < 3; i++) {
            var r = built[i].GetComponentInChildren<MeshRenderer>();
            Assert.Equal(new[] { built[i].transform, built[i].transform }, new[] { r.transform.parent, r.staticBatchRootTransform });
            Assert.Equal("road_00" + i + (mat.renderQueue + i), r.sharedMaterial.name + r.sharedMaterial.renderQueue);
            Assert.Equal("Off Off False", r.shadowCastingMode + " " + r.lightProbeUsage + " " + r.receiveShadows);
        }
        Assert.Equal(3, scene.GetComponentsInChildren<MeshRenderer>().Length);
    }

    [Fact]
    public void ShaderGlobalsFollowTheChosenQuality() {
        EngineHost.Reset();
        var sky = new Texture2D(1, 1);
        var setter = Add<ShaderGlobalVariableSetter>("Globals");
        setter.availableQualities = new[] {
            new Gfx { quality = Quality.Low, fogColorBottom = "_Fog", color1 = Color.red },
            new Gfx { quality = Quality.High, fogValue = 0.3f, fogStop = 400, fogColorBottom = "_Fog",
                color1 = Color.blue, TextureRef = "_Sky", Texture = sky }
        };
        setter.selectedQualityNo = 1;
        setter._TileCount = 4;
        setter._Lighting = true;
        EngineHost.Step(0.02f);
        Assert.Equal(new Vector4(0.3f, 0, 0, 400), Shader.GetGlobalVector("_FogVector"));
        Assert.Equal(4f, Shader.GetGlobalVector("_AtlasVector").x);
        Assert.Equal(Color.blue, Shader.GetGlobalColor("_Fog"));
        Assert.Same(sky, Shader.GetGlobalTexture("_Sky"));
        Assert.True(Shader.IsKeywordEnabled("_LIGHTING_ON"));
        setter.SetShaderQuality(0);
        Assert.Equal(200, Shader.globalMaximumLOD);
        setter.RestoreQuality();
        Assert.Equal(400, Shader.globalMaximumLOD);

        setter._Lighting = false;
        typeof(ShaderGlobalVariableSetter).GetMethod("ChangeQuality", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        Assert.Equal(Color.red, Shader.GetGlobalColor("_Fog"));
        Assert.False(Shader.IsKeywordEnabled("_LIGHTING_ON"));
        Assert.Equal(200, Shader.globalMaximumLOD);
    }

    [Fact]
    public void SmallSceneScriptsDoTheirJobs() {
        EngineHost.Reset();
        var onLayers = Enumerable.Range(12, 4).Select(l => new GameObject("L" + l) { layer = l }).ToArray();
        var host = new GameObject("Host");
        host.SetActive(false);
        var layers = host.AddComponent<ActivateLayer>();
        layers.layer_01 = layers.layer_03 = false;
        host.SetActive(true);
        Assert.Equal(new[] { false, true, false, true }, onLayers.Select(go => go.activeSelf));

        Assert.Equal(4f / 3f, Add<HorizontalUIScaler>("Wide").transform.localScale.x, 4);
        Screen.SetResolution(1024, 1024, true);
        var keep = new GameObject("Keep");
        keep.SetActive(false);
        keep.AddComponent<HorizontalUIScaler>().stretchBelowDesignRatio = false;
        keep.SetActive(true);
        Assert.Equal(1f, keep.transform.localScale.x, 4);

        var asphalt = new Material((Shader)null);
        Texture2D sharp = new Texture2D(4, 4), blurred = new Texture2D(4, 4);
        var swapper = Add<RoadTextureSwapper>("Road");
        swapper.groups = new[] { new RoadTextureSwapper.TextureSwapGroup { normalTexture = sharp, blurredTexture = blurred, mat = asphalt } };
        EngineHost.Step(0.02f);
        Assert.Same(sharp, asphalt.mainTexture);
        swapper.SwapTexture();
        Assert.Same(blurred, asphalt.mainTexture);

        var trigger = Add<RaceAnimationTrigger>("Trigger");
        trigger.animations = new[] { Add<Animation>("Crowd"), Add<Animation>("Flag") };
        foreach (var a in trigger.animations) a.clip = Clip(a.name);
        trigger.particleSystems = new[] { Add<ParticleSystem>("Sparks"), Add<ParticleSystem>("Smoke") };
        trigger.SendMessage("OnTriggerEnter");
        Assert.Single(trigger.animations, a => a.isPlaying);
        Assert.All(trigger.particleSystems, p => Assert.True(p.isPlaying));

        var loader = Add<GFXLoader>("Loader");
        EngineHost.Step(0.02f);
        EngineHost.Step(0.5f);
        Assert.InRange(loader.transform.localEulerAngles.y, 170f, 190f);
        EngineHost.Step(0.5f);
        Assert.False(loader.gameObject.activeSelf);
    }

    [Fact]
    public void FileManagerTranslationsAndXmlFiles() {
        EngineHost.Reset();
        string dir = Application.dataPath + "/Res/Content/Resources/Translations/";
        var shipped = Directory.GetFiles(dir).ToDictionary(f => f, File.ReadAllBytes);
        try {
            FileManager.CreateAllTranslations();
            Assert.Equal(shipped, Directory.GetFiles(dir).ToDictionary(f => f, File.ReadAllBytes));
        } finally {
            foreach (string f in Directory.GetFiles(dir)) File.Delete(f);
            foreach (var f in shipped) File.WriteAllBytes(f.Key, f.Value);
        }
        var menu = FileManager.ParseTranslationFile("Translations/menu");
        Assert.Equal("Logged in", menu["logged_in_new"]);
        Assert.StartsWith("o0123456789", menu["allchars"]);

        string path = Path.Combine(Application.persistentDataPath, "xml", "note.xml");
        FileManager.XMLFileFromObject(path, new[] { "hi", "yo" });
        FileManager.BackupFile(path);
        File.Delete(path);
        Assert.Equal(new[] { "hi", "yo" }, FileManager.GetFromXMLFile<string[]>(path.Replace(".xml", "_backup.xml")));
    }

    [Fact]
    public void XmasKillswitchServerThenSavedThenParameter() {
        EngineHost.Reset();
        HttpListener server;
        string url;
        for (int port = new System.Random().Next(20000, 60000); ; port++) {
            server = new HttpListener();
            server.Prefixes.Add(url = "http://127.0.0.1:" + port + "/");
            try { server.Start(); break; } catch (HttpListenerException) { }
        }
        ThreadPool.QueueUserWorkItem(_ => {
            try {
                while (true) {
                    var c = server.GetContext();
                    c.Response.StatusCode = c.Request.Url.AbsolutePath == "/on" ? 200 : 500;
                    c.Response.Close(Encoding.UTF8.GetBytes("{\"xmas_enabled\": true}"), false);
                }
            } catch (HttpListenerException) { }
        });
        var fetcher = Add<XmasKillswitchFetcher>("Xmas");
        int n = 0;
        int Expect(bool expected, string path, string param = "false") {
            string file = Path.Combine(Application.persistentDataPath, "params" + ++n + ".json");
            File.WriteAllText(file, path == null ? "{}" : "{\"xmas_enabled_url\": \"" + url + path + "\", \"xmas_enabled\": " + param + "}");
            MIVEFEN.ProjectPluginParameters.ParameterManager.Source = file;
            fetcher.xmasEnabled = !expected;
            fetcher.DownloadKillswitch();
            int frames = 0;
            for (; frames < 500 && !fetcher.IsReady; frames++) {
                Thread.Sleep(5);
                EngineHost.Step(0.005f);
            }
            Assert.Equal(expected, fetcher.xmasEnabled);
            return frames;
        }
        try {
            Expect(true, "on");
            Assert.Equal(1, PlayerPrefs.GetInt("XmasKillswitch"));
            Expect(true, "off");
            PlayerPrefs.DeleteAll();
            Expect(false, "off");
            Expect(true, "off", "true");
            Assert.Equal(0, Expect(false, null));
        } finally {
            server.Stop();
        }
    }
}
