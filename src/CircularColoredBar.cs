using UnityEngine;

/// <summary>
/// A ring split at the given fractions (0..1) into segments, segment i drawn in colors[i]; the
/// values go to the ring's material as _Point{i} and _Color{i}.
/// </summary>
public class CircularColoredBar : MonoBehaviour {
    public Renderer ring;
    public float[] points = new float[0];
    public Color[] colors = new Color[0];

    public void Set(params float[] points) {
        this.points = points;
        for (int i = 0; i < points.Length; i++) ring.material.SetFloat("_Point" + i, points[i]);
    }

    public void SetColors(params Color[] colors) {
        this.colors = colors;
        for (int i = 0; i < colors.Length; i++) ring.material.SetColor("_Color" + i, colors[i]);
    }
}
