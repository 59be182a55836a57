/*
 * Lays out elements left to right and moves content so the focused element sits at the origin.
 * FocusElement only sets the target, and Update eases the content toward it each frame. The bounds
 * come from RefreshEnd, so call it after adding elements; until then minX and maxX are 0 and every
 * focus clamps to the first element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of elements spaced elementWidth apart under content; the content glides to the focused
/// element, kept within the row's bounds. A touch on an element (seen through touchCamera) focuses
/// and selects it.
/// </summary>
public class HorizontalScrollList : MultiTouchable {
    public Transform content;
    public Camera touchCamera;
    public float elementWidth = 100f;
    public float glideSpeed = 10f;

    private readonly List<Transform> elements = new List<Transform>();
    private float minX;
    private float maxX;
    private float targetX;
    private bool initialized;
    private Action<int> selectionCallback;

    public int CurrentElement { get; private set; }

    public void Init() {
        if (initialized)
            return;
        // -1 means no element is current.
        CurrentElement = -1;
        initialized = true;
    }

    public void Clear() {
        Init();
        foreach (Transform element in elements) {
            if (element)
                Destroy(element.gameObject);
        }
        elements.Clear();
        targetX = minX = maxX = 0;
        content.SetLocalPositionX(0);
        CurrentElement = -1;
    }

    public void AddElement(Transform element) {
        Init();
        element.SetParent(content, false);
        // Element i sits at i × elementWidth inside content.
        element.localPosition = new Vector3(elements.Count * elementWidth, 0, 0);
        elements.Add(element);
    }

    public void RefreshEnd() {
        maxX = 0;
        // Content moves left to bring later elements to the origin: 4 elements 100 wide give minX
        // -300.
        minX = -Mathf.Max(0, elements.Count - 1) * elementWidth;
    }

    public void MoveBoundsBack() {
        targetX = Mathf.Clamp(targetX, minX, maxX);
        content.SetLocalPositionX(Mathf.Clamp(content.localPosition.x, minX, maxX));
    }

    public void FocusElement(int index) {
        // Example: index 2 with width 100 aims content at -200.
        targetX = Mathf.Clamp(-index * elementWidth, minX, maxX);
    }

    public void SetSelectionCallback(Action<int> selectionCallback) {
        this.selectionCallback = selectionCallback;
    }

    public void ForceCurrentElement(int index, bool fireCallback) {
        CurrentElement = index;
        if (fireCallback && selectionCallback != null)
            selectionCallback(index);
    }

    public override void OnTouchUp(Vector2 position) {
        if (elements.Count == 0)
            return;
        float x = content.InverseTransformPoint(touchCamera.ScreenToWorldPoint(position)).x;
        // The touch is turned into content space and rounded to the nearest slot: x = 260 with
        // width 100 gives 3, clamped to the last element.
        int index = Mathf.Clamp(Mathf.RoundToInt(x / elementWidth), 0, elements.Count - 1);
        FocusElement(index);
        ForceCurrentElement(index, true);
    }

    void Update() {
        // The lerp fraction is capped at 1, so a long frame lands on the target instead of
        // overshooting it.
        if (initialized)
            content.SetLocalPositionX(Mathf.Lerp(content.localPosition.x, targetX, Mathf.Clamp01(Time.deltaTime * glideSpeed)));
    }
}
