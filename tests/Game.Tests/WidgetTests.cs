/*
 * Tests file helpers and the Christmas decoration switch through the stepped engine host. The
 * first test regenerates the translation files and compares them byte for byte with the shipped
 * ones, restoring them afterwards, then round-trips a string array through an XML file and its
 * backup. The second serves a local HTTP endpoint, writes parameter files that point at it, and
 * checks whether the decoration shows as server answers, saved prefs and parameter values change.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using MIVEFEN.ProjectPluginParameters;

public class WidgetTests {
    [Fact]
    public void FileManagerTranslationsAndXmlFiles() {
        EngineHost.Reset();
        string dir = Application.dataPath + "/Res/Content/Resources/Translations/";
        // Shipped bytes are kept so finally can put them back even when the comparison fails,
        // after deleting every file in the folder, including any extras.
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
        // The backup is named with _backup before .xml; the original is deleted, so the array can
        // come only from the backup.
        Assert.Equal(new[] { "hi", "yo" }, FileManager.GetFromXMLFile<string[]>(path.Replace(".xml", "_backup.xml")));
    }

    [Fact]
    public void XmasDecorationFollowsTheServerThenTheSavedValueThenTheParameter() {
        HttpListener server = null;
        string url = null;
        // Tries ports upward from a random start until a listener starts.
        for (int port = new System.Random().Next(20000, 60000); server == null; port++) {
            server = new HttpListener();
            server.Prefixes.Add(url = "http://127.0.0.1:" + port + "/");
            try { server.Start(); } catch (HttpListenerException) { server = null; }
        }
        ThreadPool.QueueUserWorkItem(_ => {
            try {
                // Serves four requests, then stops; /on answers 200 and any other path 500, always
                // with the same body.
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
            // Each call writes a new numbered file, so every source is distinct.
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
            // A 500 answer keeps the saved value while prefs hold it; with prefs cleared the
            // parameter's value decides.
            foreach (var (path, xmas, saved, shown) in new[] { ("off", "false", true, true), ("off", "false", false, false), ("off", "true", false, true) }) {
                if (!saved) PlayerPrefs.DeleteAll();
                Parameters(path, xmas);
                fetcher.DownloadKillswitch();
                Wait();
                Assert.Equal(shown, decoration.activeSelf);
            }
            Parameters(null);
            fetcher.DownloadKillswitch();
            // With no URL in the parameters the fetcher is ready after one frame and the
            // decoration is hidden.
            Assert.Equal(1, Wait());
            Assert.False(decoration.activeSelf);
        } finally {
            server.Stop();
        }
    }
}
