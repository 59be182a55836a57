/*
 * Each Show rebuilds the window from scratch: rows made by an earlier Show are destroyed, then
 * copies of the car template are stacked by car index and copies of the tier template by tier
 * index. Escape-key handling is registered while the window is open and removed on Hide.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's name, a row per owned car with its best quarter-mile time and a row per unlocked
/// tier with its best quarter- and half-mile times; rows are copies of the hidden templates.
/// </summary>
public class ProfileWindow : Window, IEscapeBackable {
    public TextMesh nameDisplay;
    public ProfileCarItem carItemTemplate;
    public ProfileTierItem tierItemTemplate;
    public float rowHeight = 60;

    /// <summary>
    /// Holds every instantiated row so the next Show can destroy it; the templates are never added,
    /// so they survive.
    /// </summary>
    private readonly List<GameObject> rows = new List<GameObject>();

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
        nameDisplay.text = PlayerData.Name;
        // Without this clearing, each reopening would lay new rows over the old ones.
        foreach (GameObject row in rows) {
            Destroy(row);
        }
        rows.Clear();
        for (int i = 0; i < PlayerData.Cars.Count; i++) {
            PlayerCar car = PlayerData.Cars[i];
            AddRow(carItemTemplate, i).Set(car.Data.displayName, car.GetParams().Rating.ToString(), FormatTime(ProfileData.GetCarBestTime(car.carId)));
        }
        for (int tier = 1; tier <= RaceManager.Instance.ClampedUnlockedTier; tier++) {
            // Tiers count from 1 and rows from 0, hence tier - 1.
            AddRow(tierItemTemplate, tier - 1).SetTimes(FormatTime(ProfileData.GetTierBestTime(tier, RaceDistance.Quarter)),
                FormatTime(ProfileData.GetTierBestTime(tier, RaceDistance.Half)));
        }
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    private T AddRow<T>(T template, int index) where T : Component {
        T row = Instantiate(template, template.transform.parent);
        // Row n sits n * rowHeight below its template; with rowHeight 60 the row at index 2 is 120
        // units lower.
        row.transform.localPosition = template.transform.localPosition - Vector3.up * rowHeight * index;
        row.gameObject.SetActive(true);
        rows.Add(row.gameObject);
        return row;
    }

    private static string FormatTime(int millis) {
        // A stored best of 0 means no time was recorded yet, which shows as a dash.
        return millis > 0 ? FormatHelper.FormatTimeMillis(millis, true) : "-";
    }

    private void HideAction() {
        Hide();
    }

    public void EscapeButtonAction() {
        Hide();
    }
}
