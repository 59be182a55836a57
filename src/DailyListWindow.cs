/*
 * Builds one row per daily race of a tier, stacked vertically around itemParent's origin, each
 * showing its state from DailyManager. Only Active and Failed rows send their press to this
 * window, whose ButtonAction hides it and starts the race. Show and Hide register and remove it
 * with the back-key handler.
 */
using UnityEngine;

/// <summary>
/// The days of a tier's daily races with the state of each; the row of the day to race starts it.
/// </summary>
public class DailyListWindow : Window, IEscapeBackable {
    public Transform itemParent;
    public float itemHeight = 140;

    private DailyListItem[] items = new DailyListItem[0];

    public void SetForTier(int tier) {
        // Old rows are destroyed before the array is replaced, so repeated calls don't pile up
        // rows.
        foreach (DailyListItem item in items) {
            Destroy(item.gameObject);
        }
        DailyRaceData[] races = RaceManager.Instance.GetTierData(tier).dailyRaceGroup.races;
        items = new DailyListItem[races.Length];
        for (int i = 0; i < races.Length; i++) {
            DailyListItem item = items[i] = DailyListItem.CreateDaily();
            item.transform.SetParent(itemParent, false);
            // Centres the stack: with 3 races the offsets are 1, 0 and -1 times itemHeight, so day
            // 0 sits at +140 and day 2 at -140.
            item.transform.localPosition = new Vector3(0, ((races.Length - 1) / 2f - i) * itemHeight, 0);
            DailyState state = DailyManager.Instance.GetState(i, races.Length);
            item.SetDaily(races[i], state);
            if (state == DailyState.Active || state == DailyState.Failed) {
                item.GetComponent<MultiTouchButton>().target = gameObject;
            }
        }
    }

    public void StampDay(int day) {
        // day must index a row built by the last SetForTier.
        items[day].AnimateBusted();
    }

    void ButtonAction() {
        Hide();
        MenuControl.instance.GoRace();
    }

    public override void Show() {
        base.Show();
        EscapeButtonHandler.Register(this);
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
    }

    public void EscapeButtonAction() {
        Hide();
    }
}
