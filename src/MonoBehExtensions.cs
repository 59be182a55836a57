/*
 * Adds helpers to Transform that change one axis of position, rotation or scale. Adds helpers to
 * MonoBehaviour that start coroutines and timed calls from a delegate instead of a name.
 * Restarting a coroutine relies on a per-behaviour table of the last run for each task, held
 * weakly so behaviours can still be collected. The Invoke helpers pass Unity only the delegate's
 * method name, so the delegate must name a method of that same behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class MonoBehExtensions {
    public delegate IEnumerator CoroutineTask();

    /// <summary>
    /// Keyed weakly by behaviour; each inner dictionary maps a task delegate to the coroutine last
    /// started for it. Delegates compare equal by target and method, so two delegates made from the
    /// same method on the same object count as one task.
    /// </summary>
    private static readonly ConditionalWeakTable<MonoBehaviour, Dictionary<CoroutineTask, Coroutine>> running =
        new ConditionalWeakTable<MonoBehaviour, Dictionary<CoroutineTask, Coroutine>>();

    public static void SetLocalPositionX(this Transform t, float x) { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }
    public static void SetLocalPositionY(this Transform t, float y) { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }
    public static void SetLocalPositionZ(this Transform t, float z) { Vector3 p = t.localPosition; p.z = z; t.localPosition = p; }
    /// <summary>
    /// Takes x and y from the vector and keeps the current local z.
    /// </summary>
    public static void SetLocalPositionXY(this Transform t, Vector3 xy) { t.localPosition = new Vector3(xy.x, xy.y, t.localPosition.z); }
    public static void SetPositionY(this Transform t, float y) { Vector3 p = t.position; p.y = y; t.position = p; }
    public static void SetPositionXY(this Transform t, Vector3 xy) { t.position = new Vector3(xy.x, xy.y, t.position.z); }
    public static void SetLocalEulerY(this Transform t, float y) { Vector3 e = t.localEulerAngles; e.y = y; t.localEulerAngles = e; }
    public static void SetLocalEulerZ(this Transform t, float z) { Vector3 e = t.localEulerAngles; e.z = z; t.localEulerAngles = e; }
    public static void SetScaleX(this Transform t, float x) { Vector3 s = t.localScale; s.x = x; t.localScale = s; }

    public static void ResetLocal(this Transform t) {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    public static void DestroyAllChildren(this Transform t) {
        // Destroy takes effect at the end of the frame, so the children are still present while
        // this loop runs.
        foreach (Transform child in t) UnityEngine.Object.Destroy(child.gameObject);
    }

    public static Coroutine StartCoroutine(this MonoBehaviour mb, CoroutineTask task) {
        return mb.StartCoroutine(task());
    }

    /// <summary>
    /// Stops the run of the same task this behaviour started last, then starts it anew.
    /// </summary>
    public static Coroutine RestartCoroutine(this MonoBehaviour mb, CoroutineTask task) {
        Dictionary<CoroutineTask, Coroutine> last = running.GetOrCreateValue(mb);
        Coroutine coroutine;
        // An entry can point to a coroutine that has already finished; the new run replaces it
        // below.
        if (last.TryGetValue(task, out coroutine)) mb.StopCoroutine(coroutine);
        return last[task] = mb.StartCoroutine(task());
    }

    public static void Invoke(this MonoBehaviour mb, Action action, float delay) {
        // Unity looks the name up on this behaviour, so the action's target object plays no part.
        mb.Invoke(action.Method.Name, delay);
    }

    public static void InvokeRepeating(this MonoBehaviour mb, Action action, float delay, float rate) {
        mb.InvokeRepeating(action.Method.Name, delay, rate);
    }

    public static void Reinvoke(this MonoBehaviour mb, Action action, float delay) {
        // Cancelling pending calls of the same method name first leaves only the new schedule
        // queued; the repeating variant below does the same.
        mb.CancelInvoke(action);
        mb.Invoke(action, delay);
    }

    public static void ReinvokeRepeating(this MonoBehaviour mb, Action action, float delay, float rate) {
        mb.CancelInvoke(action);
        mb.InvokeRepeating(action, delay, rate);
    }

    public static void CancelInvoke(this MonoBehaviour mb, Action action) {
        mb.CancelInvoke(action.Method.Name);
    }
}
