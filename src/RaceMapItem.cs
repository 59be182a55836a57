/*
 * A map pin for a race group. Setup fills its label and picture from the group, places it at the
 * group's map position, sets whether it can be clicked and leaves the component disabled.
 * ToggleAnim(true) enables the component so Update bobs the pin around its stored position;
 * disabling it puts the pin back there. A multiplayer marker's loading spinners are hidden once
 * enough leaderboards have loaded for the pin's tier. This is checked in SetMultiplayer and in
 * each OnEnable, which also runs when ToggleAnim enables the component.
 */
using UnityEngine;

public class RaceMapItem : MapItem {

    private const string PrefabPath = "Prefabs/MapItems/RaceMapItem";

    public SpriteRenderer pic;
    public Vector3 initialPosition;
    private float startTime;
    public bool manualGrayOut;
    public GameObject multiplayer;
    /// <summary>
    /// Stays 0 until Setup, and CheckMultiplayerLoadStatus ignores tiers of 0 or below.
    /// </summary>
    private int tier = 0;

    public static RaceMapItem Create() {
        return CreationHelper.Spawn<RaceMapItem>(PrefabPath);
    }

    public static RaceMapItem Create(MapItem.Type type) {
        RaceMapItem item = CreationHelper.Spawn<RaceMapItem>(PrefabPath);
        item.type = type;

        return item;
    }

    public virtual void Setup<T>(RaceGroup<T> raceGroup) where T : RaceData, new() {
        string mapName = raceGroup.MapNameId;
        string localizedName = MIVEFEN.Localization.LocalizationManager.GetText(raceGroup.MapNameId);
        // If the lookup yields null or empty text, the current race's NameId is used. Otherwise
        // the map name id itself, not the looked-up text, goes to Refresh.
        localizedName = string.IsNullOrEmpty(localizedName) ? raceGroup.GetCurrentRace().NameId : mapName;
        nameDisplay.Refresh(localizedName);

        if (!string.IsNullOrEmpty(raceGroup.MapPicId)) {
            // Clears earlier children of pic but keeps pic itself, since this call includes the
            // root and inactive children.
            foreach (Transform child in pic.transform.GetComponentsInChildren<Transform>(true)) {
                if (child != pic.transform) {
                    Destroy(child.gameObject);
                }
            }

            // Boss, Daily and Zone pins keep their current sprite; other variants get the
            // variant's pin sprite at scale 40.
            if (raceGroup.Variant != RaceVariant.Boss && raceGroup.Variant != RaceVariant.Daily && raceGroup.Variant != RaceVariant.Zone) {
                pic.sprite = MenuSprites.Instance.GetPinSprite(((int)raceGroup.Variant));
                pic.transform.localScale = new Vector3(40f, 40f, 40f);
            }
        }
        else {
            pic.sprite = null;
        }

        initialPosition = raceGroup.mapPosition;
        transform.SetLocalPositionXY(initialPosition);

        if (raceGroup.Variant == RaceVariant.Daily) {
            // Set before SetClickable so that Daily pins are not grayed by clickability;
            // SetGrayedOut still grays them. Setup never sets it back to false.
            manualGrayOut = true;
        }

        SetClickable(raceGroup.CanRace());

        // Keeps Update from bobbing the pin until ToggleAnim(true).
        enabled = false;

        tier = raceGroup.Tier;
    }

    public void CheckMultiplayerLoadStatus(int tier) {
        if (tier <= 0) {
            return;
        }

        // Remove spinner when multiplayer is open
        if (MultiplayerController.CanUseMultiplayer() && multiplayer != null) {
            // For example, with 3 leaderboards loaded a tier-2 pin hides its spinners, while a
            // tier-4 pin keeps them.
            if (MultiplayerController.loadedLeaderboards >= tier) {
                LoadingSpinner[] spinners = multiplayer.GetComponentsInChildren<LoadingSpinner>(true);
                foreach (LoadingSpinner spinner in spinners) {
                    spinner.gameObject.SetActive(false);
                }
            }
        }
    }

    public override void SetClickable(bool clickable) {
        base.SetClickable(clickable);

        if (!manualGrayOut) {
            // 0 shows full color and 1 full gray. A child mesh renderer uses the property name
            // "_Grayscale" instead.
            pic.material.SetFloat("_GrayscaleFactor", clickable ? 0f : 1f);
            if (pic.GetComponentInChildren<MeshRenderer>() != null) {
                pic.GetComponentInChildren<MeshRenderer>().material.SetFloat("_Grayscale", clickable ? 0f : 1f);
            }
        }
    }

    public override void SetGrayedOut(bool grayedOut) {
        base.SetGrayedOut(grayedOut);

        pic.material.SetFloat("_GrayscaleFactor", grayedOut ? 1f : 0f);
        if (pic.GetComponentInChildren<MeshRenderer>() != null) {
            pic.GetComponentInChildren<MeshRenderer>().material.SetFloat("_Grayscale", grayedOut ? 1f : 0f);
        }
    }

    public void ToggleAnim(bool active) {

        if (active) {
            // this restarts the animation if the pin is disabled
            if (enabled == false)
                startTime = Time.time;

            enabled = true;
        }
        else {
            enabled = false;
            transform.SetLocalPositionXY(initialPosition);
        }
    }

    public void SetMultiplayer() {
        // Enable/Disable multiplayer indicator
        if (MultiplayerController.CanUseMultiplayer() && multiplayer != null) {
            multiplayer.SetActive(true);
        }
        else if (multiplayer != null) {
            multiplayer.SetActive(false);
        }

        CheckMultiplayerLoadStatus(this.tier);
    }

    private void OnEnable() {
        CheckMultiplayerLoadStatus(this.tier);
    }

    private void Update() {
        // y = initial y + 10·sin(3·(t − startTime)): an amplitude of 10 and a period of about 2.09
        // s. The pin starts at its initial height, so it does not jump when enabled.
        transform.SetLocalPositionY(Mathf.Sin(((Time.time - startTime)) * 3) * 10 + initialPosition.y);
    }
}
