using UnityEngine;

/// <summary>
/// A list row with a name, an icon and the id it stands for.
/// </summary>
public class ButtonListItem : MonoBehaviour {
    public MIVEFEN.Localization.TMLocalizedLabel nameDisplay;
    public SpriteRenderer iconRenderer;
    public string itemId;
}
