/*
 * Spawns popups from two Resources prefabs and tracks the open ones in a list. Each Get call
 * instantiates a fresh copy and adds it, and Popup.Close calls Closed to remove and destroy it.
 * The Create helpers build the common popups and call Init before the setters, because Init clears
 * the text and buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PopupManager {
    public const string PopupPath = "Popups/Popup";
    public const string CharPopupPath = "Popups/CharPopup";
    public const string PicPath = "Popups/Pics/";

    private static readonly List<Popup> active = new List<Popup>();

    public static Popup GetCleanPopup() {
        return Spawn(PopupPath);
    }

    public static Popup GetCleanCharPopup() {
        return Spawn(CharPopupPath);
    }

    private static Popup Spawn(string path) {
        Popup popup = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<Popup>();
        active.Add(popup);
        return popup;
    }

    public static void Closed(Popup popup) {
        active.Remove(popup);
        UnityEngine.Object.Destroy(popup.gameObject);
    }

    public static bool HasActivePopups() {
        // Entries whose objects were destroyed elsewhere compare equal to null in Unity, so they
        // are pruned before counting.
        active.RemoveAll(p => p == null);
        return active.Count > 0;
    }

    public static void CreateNoNetPopup() {
        Popup popup = GetCleanPopup();
        popup.Init();
        popup.SetLabel("popup_no_net_label");
        popup.SetBody("popup_no_net");
        popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
    }

    public static void CreateInsufficientFundsPopup(CurrencyType type, Action closeAction) {
        Popup popup = GetCleanCharPopup();
        // closeAction runs both from the OK button and from the back key.
        popup.Init(closeAction);
        popup.SetLabel("popup_insufficient_label");
        // Any type other than Premium uses the standard text.
        popup.SetBody(type == CurrencyType.Premium ? "popup_insufficient_premium" : "popup_insufficient_standard");
        popup.SetPic("seller");
        popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, closeAction, true, "popup_ok"));
    }

    public static void CreateIAPSuccessPopup(CurrencyType type, int amount) {
        Popup popup = GetCleanPopup();
        popup.Init();
        popup.SetLabel("popup_iap_success_label");
        // The n0 format groups thousands and shows no decimals, so 12500 appears with a group
        // separator and no fraction.
        popup.SetBody("popup_iap_success", MenuSprites.Instance.GetCurrencyTextTag(type) + " " + amount.ToString("n0", FormatHelper.numberFormatter));
        popup.SetButtons(new PopupButtonParams(PopupButton.Variant.Green, null, true, "popup_ok"));
    }
}
