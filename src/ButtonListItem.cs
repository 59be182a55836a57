/*
 * Holds a list button's localized label, icon and item id.
 */
using UnityEngine;

public class ButtonListItem : MonoBehaviour {
    public MIVEFEN.Localization.TMLocalizedLabel nameDisplay;
    public SpriteRenderer iconRenderer;
    public string itemId;
}
