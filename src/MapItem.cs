using System;
using UnityEngine;

/// <summary>
/// A pin on the map; the map tier that places it tells it what a press and a refresh do.
/// </summary>
public class MapItem : MonoBehaviour {
    public enum Type {
        Race,
        Ranking,
        Street,
        Boss,
        Daily,
        Modified,
        Limited,
        Master
    }

    public Type type;
    public MIVEFEN.Localization.TMProLocalizedLabel nameDisplay;
    public Action onPress;
    public Action onRefresh;

    public bool Clickable { get; private set; }

    public virtual void SetClickable(bool clickable) {
        Clickable = clickable;
    }

    public virtual void SetGrayedOut(bool grayedOut) {
    }

    public virtual void Refresh() {
        if (onRefresh != null) {
            onRefresh();
        }
    }

    public void ButtonAction() {
        if (onPress != null) {
            onPress();
        }
    }
}
