/*
 * One clickable cell of the quick-upgrades grid, holding its upgrade type and level. While dimmed
 * to half alpha it ignores clicks. Otherwise a click asks the owning window to use that level.
 */
using UnityEngine;

public class QuickUpgradesWindowItem : MonoBehaviour {

	public QuickUpgradesWindow control;
	int level;
	UpgradeType type;
    bool clickable = true;

	public SpriteRenderer pic;

    public void Setup(QuickUpgradesWindow control, UpgradeType type, int level) {
		this.control = control;
		this.type = type;
		this.level = level;
	}

	public void SetClickable(bool clickable) {
        this.clickable = clickable;
        RendererExtensions.SetSpriteAlpha(pic, clickable ? 1 : 0.5f);
	}

    #region UI Events

    void ClickAction() {
        if(clickable)
    		control.ItemClicked(type, level);
	}

    #endregion
}
