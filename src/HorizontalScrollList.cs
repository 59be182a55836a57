using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of elements spaced elementWidth apart under content; the content glides to the focused
/// element, kept within the row's bounds.
/// </summary>
public class HorizontalScrollList : MonoBehaviour {
    public Transform content;
    public float elementWidth = 100f;
    public float glideSpeed = 10f;

    private readonly List<Transform> elements = new List<Transform>();
    private float minX;
    private float maxX;
    private float targetX;
    private bool initialized;

    public int CurrentElement { get; private set; }

    public void Init() {
        if (initialized)
            return;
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
        element.localPosition = new Vector3(elements.Count * elementWidth, 0, 0);
        elements.Add(element);
    }

    public void RefreshEnd() {
        maxX = 0;
        minX = -Mathf.Max(0, elements.Count - 1) * elementWidth;
    }

    public void MoveBoundsBack() {
        targetX = Mathf.Clamp(targetX, minX, maxX);
        content.SetLocalPositionX(Mathf.Clamp(content.localPosition.x, minX, maxX));
    }

    public void FocusElement(int index) {
        targetX = Mathf.Clamp(-index * elementWidth, minX, maxX);
    }

    public void ForceCurrentElement(int index, bool fireCallback) {
        CurrentElement = index;
    }

    void Update() {
        if (initialized)
            content.SetLocalPositionX(Mathf.Lerp(content.localPosition.x, targetX, Mathf.Clamp01(Time.deltaTime * glideSpeed)));
    }
}
