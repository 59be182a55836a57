/*
 * Gives each subclass one shared instance. The first access finds one in the scene or, failing
 * that, spawns one under PersistentAnchor, then caches it.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
    private static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<T>();
                if (instance == null) instance = CreationHelper.SpawnScriptInstance<T>(PersistentAnchor.Get());
            }
            return instance;
        }
    }
}
