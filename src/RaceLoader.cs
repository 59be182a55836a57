using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen over a race: LoadMap shows it and loads the race scene, where it stays for
/// showTime seconds (or until Hide) before the race shows; it shows the opponent's box in a
/// multiplayer race.
/// </summary>
public class RaceLoader : MonoBehaviour {
    public const string PrefabPath = "Prefabs/RaceLoader";
    public const string SceneName = "Race";

    public static RaceLoader instance;

    public bool isLoaded;
    public float showTime = 1.5f;
    public GameObject multiplayerBox;

    public static void LoadMap() {
        if (instance == null) {
            instance = CreationHelper.Spawn<RaceLoader>(PrefabPath);
            DontDestroyOnLoad(instance.gameObject);
        }
        instance.isLoaded = false;
        instance.multiplayerBox.SetActive(Race.current.IsMultiplayer);
        SceneManager.LoadScene(SceneName);
    }

    private void Awake() {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        if (scene.name != SceneName) return;
        isLoaded = true;
        this.Reinvoke(Hide, showTime);
    }

    public void Hide() {
        isLoaded = false;
        instance = null;
        Destroy(gameObject);
    }

    private void OnDestroy() {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        if (instance == this) instance = null;
    }
}
