/*
 * The first access creates a GameObject that survives scene loads and caches its component; later
 * calls return that same transform.
 */
using UnityEngine;

/// <summary>
/// The scene-independent parent of the game's long-lived systems.
/// </summary>
public class PersistentAnchor : MonoBehaviour {
    private static PersistentAnchor instance;

    public static PersistentAnchor Instance {
        get {
            if (instance == null) {
                GameObject go = new GameObject("PersistentAnchor");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PersistentAnchor>();
            }
            return instance;
        }
    }

    public static Transform Get() {
        return Instance.transform;
    }
}
