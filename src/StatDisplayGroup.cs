/*
 * Set divides each stat by its inspector maximum and gives the clamped fraction to that bar.
 * SetRating writes the rating as plain text.
 */
using UnityEngine;

/// <summary>
/// Shows a car's numbers as bars scaled against each stat's maximum, and its rating.
/// </summary>
public class StatDisplayGroup : MonoBehaviour {
    public ColoredBar powerBar;
    public ColoredBar massBar;
    public ColoredBar gripBar;
    public ColoredBar nitroBar;
    public ColoredBar shiftBar;
    public TextMesh ratingDisplay;

    public int maxPower = 1000;
    public int maxMass = 2500;
    public int maxGrip = 200;
    public float maxNitroTime = 10f;
    public int maxShiftTimeMs = 1000;

    public void Set(CarStats stats) {
        SetBar(powerBar, (float)stats.power / maxPower);
        SetBar(massBar, (float)stats.mass / maxMass);
        SetBar(gripBar, (float)stats.grip / maxGrip);
        SetBar(nitroBar, stats.nitroTime / maxNitroTime);
        // The shift bar is inverted, so faster shifts fill more: 250 ms against a 1000 ms maximum
        // gives 0.75, and any time above the maximum clamps to an empty bar.
        SetBar(shiftBar, 1f - (float)stats.shiftTimeMs / maxShiftTimeMs);
    }

    public void SetRating(int rating) {
        ratingDisplay.text = rating.ToString();
    }

    void SetBar(ColoredBar bar, float progress) {
        // A bar left unassigned is skipped, so a layout may omit some stats.
        if (bar) {
            bar.Set(Mathf.Clamp01(progress));
        }
    }
}
