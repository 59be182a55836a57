/*
 * A row of rank buttons for zone races. RankChooser marks one item as chosen by giving it an "on"
 * or "off" sprite, and enables only items up to a maximum rank. A click on an enabled
 * RankChooseItem goes back through RankPicked, which moves the highlight and passes the rank to
 * the map pane.
 */
using UnityEngine;


public class RankChooseItem : MonoBehaviour {
    public RankChooser control;
    public ZoneRaceData.Rank rank;
    public SpriteRenderer pic;
    /// <summary>
    /// Disabled items are drawn at 30% alpha and ignore clicks.
    /// </summary>
    private bool buttonEnabled;

    public void SetEnabled(bool enable) {
        buttonEnabled = enable;
        pic.SetSpriteAlpha(buttonEnabled ? 1 : .3f);
    }

    public void Set(Sprite sprite, Color textColor) {
        pic.sprite = sprite;
    }

    private void ButtonAction() {
        if (buttonEnabled) {
            control.RankPicked(rank);
        }
    }
}


public class RankChooser : MonoBehaviour {

    public MapPane control;

    public RankChooseItem[] items;
    public Sprite[] spritesOff;
    public Sprite[] spritesOn;

    public Color colorOff;
    public Color colorOn;

    private int currentIndex;

    /// <summary>
    /// Item indexes are compared with the rank's integer value, so items must be ordered by rank.
    /// Sprites are picked by each item's own rank.
    /// </summary>
    public void SetRank(ZoneRaceData.Rank rank) {
        int currentRank = ((int)rank);
        for (int i = 0; i < items.Length; i++) {
            SetItemChosen(items[i], i == currentRank);
        }
    }

    /// <summary>
    /// Items whose index is at most the rank's integer value are enabled; the rest are dimmed.
    /// </summary>
    public void SetMaxRank(ZoneRaceData.Rank rank) {

        int currentRank = ((int)rank);
        for (int i = 0; i < items.Length; i++) {
            items[i].SetEnabled(i <= currentRank);
        }
    }

    public void SetItemChosen(RankChooseItem item, bool chosen) {
        if (chosen) {
            item.Set(spritesOn[(int)item.rank], colorOn);
        }
        else {
            item.Set(spritesOff[(int)item.rank], colorOff);
        }
    }

    public void RankPicked(ZoneRaceData.Rank rank) {
        SetRank(rank);
        control.ZoneRankChosen(rank);
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }
}
