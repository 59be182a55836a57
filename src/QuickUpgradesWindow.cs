/*
 * Pre-race panel for setting which unlocked upgrade level the current car uses. Init builds a grid
 * of items with one column per upgrade type and one row per level. Refresh reads the car's upgrade
 * status to enable items and move each column's dot, then recomputes stats, rating, difficulty and
 * the race button. Clicking an item sets that used level and refreshes the panel. Show records the
 * car's upgrades and suppresses automatic fitting; Hide lifts the suppression and restores the
 * recorded upgrades.
 */
using System.Collections.Generic;
using MIVEFEN.Localization;
using UnityEngine;

public class QuickUpgradesWindow : Window, IEscapeBackable {

    const string ItemPrefabPath = "Prefabs/QuickUpgradesWindowItem";

    public float itemHeight = 70;
    public StatDisplayGroup statGroup;

    public Transform[] slots;
    public Transform[] dots;

    public TextMesh requirementDisplay;
    private int reqRating;

    private PlayerCar currentCar;
    /// <summary>
    /// Sets the column order of the grid; index i also selects slots[i] and dots[i], so those
    /// arrays need at least as many entries.
    /// </summary>
    private UpgradeType[] upgradeOrder = new UpgradeType[]{UpgradeType.Tires,UpgradeType.Nitro,
        UpgradeType.Intake,UpgradeType.Engine,UpgradeType.Gearbox,UpgradeType.Turbo,UpgradeType.Body
    };
    public Dictionary<UpgradeType, QuickUpgradesWindowItem[]> items = new Dictionary<UpgradeType, QuickUpgradesWindowItem[]>();

    public RaceButton raceButton;

    bool initialized;

    public void Init() {
        // Show calls Init every time, so this guard keeps the grid from being spawned twice.
        if (initialized)
            return;

        Transform oTrans = transform;
        for (int i = 0; i < upgradeOrder.Length; i++) {
            items.Add(upgradeOrder[i], new QuickUpgradesWindowItem[6]);
            for (int j = 0; j < 6; j++) {
                Vector3 pos = slots[i].position;
                // Levels stack downward from the slot; for example, with itemHeight 70, level 3
                // sits 210 units below it.
                pos.y -= itemHeight * j;
                pos.z += 1; //keep z ordering correct
                QuickUpgradesWindowItem item = CreationHelper.SpawnLocal<QuickUpgradesWindowItem>(ItemPrefabPath, oTrans);
                item.transform.position = pos;
                item.Setup(this, upgradeOrder[i], j);
                items[upgradeOrder[i]][j] = item;
            }
        }
        initialized = true;
    }

    public void SetReqRating(int rating) {
        requirementDisplay.text = rating.ToString();
        reqRating = rating;
    }

    private int targetTime;
    private int tier;

    public void SetTargetTime(int targetTime, int tier) {
        this.targetTime = targetTime;
        this.tier = tier;
    }

    public void Refresh() {
        currentCar = CarManager.Instance.CurrentPlayerCar;

        for (int i = 0; i < upgradeOrder.Length; i++) {
            CarUpgradeStatus status = currentCar.upgradeStatuses[upgradeOrder[i]];
            int usedLvl = status.UsedLevel;
            int unlockedLvl = status.UnlockedLevel;

            for (int j = 0; j < 6; j++) {
                // Levels 0 through the unlocked level are clickable; for example, an unlocked
                // level of 2 leaves levels 3 to 5 dimmed.
                GetItem(upgradeOrder[i], j).SetClickable(unlockedLvl >= j);
            }

            // The used level must be between 0 and 5, or the item lookup throws.
            dots[i].SetPositionY(GetItem(upgradeOrder[i], usedLvl).transform.position.y);
        }

        CarParams stats = currentCar.GetParams();
        statGroup.Set(stats.Stats);
        int rating = stats.Rating;
        statGroup.SetRating(rating);

        // Uses the tier and target time from SetTargetTime, so that call belongs before Show.
        RaceDifficulty raceDiff = RaceManager.Instance.CalcRelativeDifficultyByTime(tier, targetTime, stats.GetSimTime());
        difficultyPic.sprite = MenuSprites.Instance.GetDifficultySprite(raceDiff);


        difficultyDisplay.Refresh(GetDifficultyId(raceDiff));

        // The button is enabled while the rating is at or below reqRating; for example, a
        // requirement of 300 with a rating of 320 disables it.
        raceButton.SetEnabled(reqRating >= rating);

    }

    QuickUpgradesWindowItem GetItem(UpgradeType type, int level) {
        return items[type][level];
    }

    public void ItemClicked(UpgradeType type, int level) {
        currentCar.SetUsedUpgradeStage(type, level);
        Refresh();
    }

    public TMLocalizedLabel difficultyDisplay;
    public SpriteRenderer difficultyPic;

    public override void Show() {
        base.Show();

        Init();
        Refresh();
        EscapeButtonHandler.Register(this);

        CarManager.Instance.suppressAutomaticFitting = true;
        CarManager.Instance.RecordPreRaceUpgrades();
    }

    public override void Hide() {
        base.Hide();
        EscapeButtonHandler.Deregister(this);

        CarManager.Instance.suppressAutomaticFitting = false;
        CarManager.Instance.RestorePreRaceUpgrades();        
    }

    string GetDifficultyId(RaceDifficulty raceDifficulty) {
        switch (raceDifficulty) {
            case RaceDifficulty.Easy:
                return "difficulty_easy";
            case RaceDifficulty.Challenging:
                return "difficulty_medium";
            case RaceDifficulty.Difficult:
                return "difficulty_hard";
            case RaceDifficulty.Impossible:
                return "difficulty_impossible";
        }
        // Any value outside the four cases falls back to the easy label.
        return "difficulty_easy"; // fallback
    }

    #region UI Events
    public void EscapeButtonAction() {
        Hide();
    }

    void RaceAction() {
        MenuControl.instance.GoRace();
    }

    #endregion
}
