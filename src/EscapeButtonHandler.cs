/*
 * Keeps a static stack of back-key targets: registering again moves one to the top, and on each
 * Escape press destroyed Unity objects are dropped before the topmost gets EscapeButtonAction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back key acts on the newest registered window only.
/// </summary>
public class EscapeButtonHandler : MonoBehaviour {
    private static readonly List<IEscapeBackable> backables = new List<IEscapeBackable>();

    public static void Register(IEscapeBackable backable) {
        backables.Remove(backable);
        backables.Add(backable);
    }

    public static void Deregister(IEscapeBackable backable) {
        backables.Remove(backable);
    }

    private void Update() {
        if (!Input.GetKeyDown(KeyCode.Escape)) return;
        // Unity's overloaded null check catches destroyed components; backables that are not Unity
        // objects are kept.
        backables.RemoveAll(b => b is Object && !(Object)b);
        if (backables.Count > 0) backables[backables.Count - 1].EscapeButtonAction();
    }
}
