using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using MIVEFEN.ProjectPluginParameters;

public class WidgetTests {
    static T Add<T>(string name, Transform parent = null, float x = 0) where T : Component {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, 0, 0);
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
    public void XmasDecorationFollowsTheServerThenTheSavedValueThenTheParameter() {
        HttpListener server = null;
        string url = null;
        for (int port = new System.Random().Next(20000, 60000); server == null; port++) {
            server = new HttpListener();
            server.Prefixes.Add(url = "http://127.0.0.1:" + port + "/");
            try { server.Start(); } catch (HttpListenerException) { server = null; }
        }
        ThreadPool.QueueUserWorkItem(_ => {
            try {
                for (int served = 0; served < 4; served++) {
                    var c = server.GetContext();
                    c.Response.StatusCode = c.Request.Url.AbsolutePath == "/on" ? 200 : 500;
                    c.Response.Close(Encoding.UTF8.GetBytes("{\"xmas_enabled\": true}"), false);
                }
            } catch (HttpListenerException) { }
            server.Stop();
        });
        int files = 0;
        void Parameters(string path, string xmas = "false") {
            string file = Path.Combine(Application.persistentDataPath, "xmas_params" + ++files + ".json");
            File.WriteAllText(file, path == null ? "{}" : "{\"xmas_enabled_url\": \"" + url + path + "\", \"xmas_enabled\": " + xmas + "}");
            ParameterManager.Source = file;
        }
        XmasKillswitchFetcher fetcher = null;
        GameObject decoration = null;
        int Wait() {
            int frames = 0;
            do {
                Thread.Sleep(5);
                EngineHost.Step(0.005f);
            } while (++frames < 500 && !fetcher.IsReady);
            EngineHost.Step(0.005f);
            return frames;
        }
        try {
            EngineHost.Reset();
            GameAssets.RegisterAll();
            Parameters("on");
            SceneManager.LoadScene(GameAssets.StartScene);
            EngineHost.Step(0.02f);
            fetcher = Object.FindObjectOfType<XmasKillswitchFetcher>();
            Wait();
            decoration = GameObject.Find("XmasDecoration").GetComponent<XmasDecoration>().decoration;
            Assert.True(decoration.activeSelf);
            foreach (var (path, xmas, saved, shown) in new[] { ("off", "false", true, true), ("off", "false", false, false), ("off", "true", false, true) }) {
                if (!saved) PlayerPrefs.DeleteAll();
                Parameters(path, xmas);
                fetcher.DownloadKillswitch();
                Wait();
                Assert.Equal(shown, decoration.activeSelf);
            }
            Parameters(null);
            fetcher.DownloadKillswitch();
            Assert.Equal(1, Wait());
            Assert.False(decoration.activeSelf);
        } finally {
            server.Stop();
        }
    }
}
