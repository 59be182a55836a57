/*
 * Instantiates prefabs loaded from Resources, or a bare component on a new object, and returns the
 * requested component. Every prefab spawn goes through the private Instantiate, which accepts a
 * GameObject or a Component prefab, parents without keeping world position, and gives the copy the
 * source's name instead of Unity's "(Clone)" suffix.
 */
using UnityEngine;

public static class CreationHelper {
    public static T Spawn<T>(string path, Vector3 position = default(Vector3)) where T : Component {
        // Spawns unparented, then sets the world position.
        GameObject go = Instantiate(Resources.Load(path), null);
        go.transform.position = position;
        // Gives null when the spawned root has no T.
        return go.GetComponent<T>();
    }

    public static T SpawnLocal<T>(string path, Transform parent, Vector3 localPosition = default(Vector3)) where T : Component {
        return SpawnLocal<T>(Resources.Load(path), parent, localPosition);
    }

    public static T SpawnLocal<T>(Object prefab, Transform parent, Vector3 localPosition = default(Vector3)) where T : Component {
        GameObject go = Instantiate(prefab, parent);
        go.transform.localPosition = localPosition;
        return go.GetComponent<T>();
    }

    public static GameObject SpawnLocal(string path, Transform parent = null) {
        GameObject go = Instantiate(Resources.Load(path), parent);
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    public static T SpawnScriptInstance<T>(Transform parent) where T : Component {
        GameObject go = new GameObject(typeof(T).Name);
        // Passing false keeps the new object's local transform, so it sits at the parent's origin.
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    private static GameObject Instantiate(Object prefab, Transform parent) {
        // A Resources path that loads nothing fails here with a clear message rather than inside
        // Object.Instantiate.
        if (prefab == null) throw new System.ArgumentException("No prefab to spawn");
        // A prefab that is neither a Component nor a GameObject throws on this cast.
        GameObject source = prefab is Component ? ((Component)prefab).gameObject : (GameObject)prefab;
        GameObject go = Object.Instantiate(source, parent, false);
        go.name = source.name;
        return go;
    }
}
