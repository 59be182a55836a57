using MIVEFEN.Localization;
using UnityEngine;

/// <summary>
/// A row of the Customize pane: one upgrade type's fitted and unlocked stage, and a button that buys
/// the next stage for its cash price while no delivery runs.
/// </summary>
public class CustomizeUpgradeItem : MonoBehaviour {
    public CustomizePane control;
    public UpgradeType type;

    public SpriteRenderer pic;
    public TMLocalizedLabel stageDisplay;
    public PriceButton buyButton;

    public void Setup(CustomizePane control, UpgradeType type) {
        this.control = control;
        this.type = type;
    }

    public void Refresh(CarUpgradeStatus status) {
        pic.sprite = MenuSprites.GetUpgradeSprite(type, status.UsedLevel);
        stageDisplay.Refresh(stageDisplay.localizationId, status.UsedLevel.ToString(), status.UnlockedLevel.ToString());
        int next = status.UnlockedLevel + 1;
        buyButton.gameObject.SetActive(next < MenuSprites.UpgradeLevels && !DeliveryManager.IsRunning);
        if (next < MenuSprites.UpgradeLevels)
            buyButton.Set(new Price(CarManager.Instance.data.upgradePrices[next], 0, 0));
    }

    #region UI Events

    void BuyAction() {
        control.BuyUpgrade(type);
    }

    #endregion
}
