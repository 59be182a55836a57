// Placeholder content (blank art) for the player, shop, popup and social windows: popup prefabs and the Menu scene's windows.
using MIVEFEN.Localization;
using TMPro;
using UnityEngine;
using static GameAssets;

public static class MenuAssets {
    public const string WindowsRoot = "MenuWindows";

    public static void Register() {
        EngineHost.RegisterPrefab(PopupManager.PopupPath, BuildPopup("Popup"));
        EngineHost.RegisterPrefab(PopupManager.CharPopupPath, BuildPopup("CharPopup"));
        EngineHost.RegisterPrefab(PopupManager.PicPath + "seller", Blank("seller"));
        EngineHost.RegisterPrefab(AmbientAudio.ClipPath, Clip("Ambient"));
        MenuBuilders.Add(BuildMenu);
    }

    static T Label<T>(GameObject parent, string name, string id = "") where T : Component {
        T label = Add<T>(parent, name);
        Set(label, "localizationId", id);
        return label;
    }

    // Touch areas that send their method to the window, as the menu's buttons do.
    internal static void Buttons(Component window, GameObject parent, params string[] methods) {
        for(int i = 0; i < methods.Length; i++) {
            Button(Child(parent, methods[i], i * 200 - 100 * (methods.Length - 1), -300, -10), methods[i], window.gameObject, 180, 100);
        }
    }

    internal static T Window<T>(GameObject root, string name) where T : Window {
        return Child(root, name, 0, 0, 0, false).AddComponent<T>();
    }

    static Transform[] Slots(GameObject parent, string name, int count) {
        Transform[] slots = new Transform[count];
        for(int i = 0; i < count; i++) {
            slots[i] = Child(parent, name + i, i * 2 - count + 1).transform;
        }
        return slots;
    }

    static GameObject BuildPopup(string name) {
        GameObject root = Prefab(name);
        root.transform.localPosition = new Vector3(0, 0, -50);
        Popup popup = root.AddComponent<Popup>();
        popup.label = Label<TMProLocalizedLabel>(root, "Label");
        popup.body = Label<TMProLocalizedLabel>(root, "Body");
        popup.pic = Add<SpriteRenderer>(root, "Pic");
        popup.buttons = new PopupButton[2];
        for(int i = 0; i < popup.buttons.Length; i++) {
            PopupButton button = Add<PopupButton>(root, "Button" + i, i * 400 - 200);
            button.label = Label<TMProLocalizedLabel>(button.gameObject, "Label");
            button.greenUnderlay = Child(button.gameObject, "Green");
            button.orangeUnderlay = Child(button.gameObject, "Orange");
            Buttons(button, button.gameObject, "ClickAction");
            popup.buttons[i] = button;
        }
        return root;
    }

    static void BuildMenu() {
        GameObject root = Prefab(WindowsRoot);
        root.AddComponent<HorizontalUIScaler>().designRatio = 16f / 9f;
        NotificationsPromptWindow prompt = MenuControl.instance.notifPromptWindow = Window<NotificationsPromptWindow>(root, "NotificationsPromptWindow");
        Buttons(prompt, prompt.gameObject, "AllowAction", "CloseAction");
        BuildDeliveryWindow(root).Init();
        BuildStarterPackWindow(root);
        BuildNameWindow(root);
        BuildRaterWindow(root);
        BuildCreditsWindow(root);
        BuildSocialPromotionWindow(root);
        BuildFuelDisplay(root);
        MenuBarAssets.Build(root);
        BuildXmasDecoration(root);
        root.SetActive(true);
    }

    static void BuildXmasDecoration(GameObject root) {
        XmasDecoration xmas = Add<XmasDecoration>(root, "XmasDecoration");
        xmas.decoration = Child(xmas.gameObject, "Decoration", -760, 300, 0, false);
        xmas.decoration.AddComponent<SpriteRenderer>().sprite = Blank("xmas");
    }

    static DeliveryWindow BuildDeliveryWindow(GameObject root) {
        DeliveryWindow w = Window<DeliveryWindow>(root, "DeliveryWindow");
        w.confirmationGroup = Child(w.gameObject, "Confirmation");
        w.descriptionDisplay = Label<TMLocalizedLabel>(w.confirmationGroup, "Description", "delivery_in");
        w.skipPriceDisplay = Add<TextMeshPro>(w.confirmationGroup, "SkipPrice");
        w.deliveredGroup = Child(w.gameObject, "Delivered");
        w.pic = Add<SpriteRenderer>(w.gameObject, "Pic");
        w.carPic = Child(w.gameObject, "CarPic");
        Buttons(w, w.confirmationGroup, "WaitAction", "SkipAction");
        Buttons(w, w.deliveredGroup, "ShowMeAction");
        return w;
    }

    static StarterPackWindow BuildStarterPackWindow(GameObject root) {
        StarterPackWindow w = Window<StarterPackWindow>(root, "StarterPackWindow");
        GameObject go = w.gameObject;
        w.timeDisplay = Add<TextMesh>(go, "Time");
        w.currencyGroup1 = CurrencyGroup(go, "Currency1");
        w.currencyGroup2 = CurrencyGroup(go, "Currency2");
        w.unlimitedFuelPack = Child(go, "UnlimitedFuel");
        w.carPack = Child(go, "CarPack");
        w.carTierDisplay = Add<SpriteRenderer>(w.carPack, "Tier");
        w.carNameDisplay = Add<TextMesh>(w.carPack, "Name");
        w.carOverallDisplay = Add<TextMesh>(w.carPack, "Overall");
        w.totalWorthDisplay = Add<TextMesh>(go, "TotalWorth");
        w.priceDisplay = Add<TextMeshPro>(go, "Price");
        w.discountDisplay = Add<TextMesh>(go, "Discount");
        w.countdown = Add<StarterPackCountdownDisplay>(go, "Countdown");
        w.countdown.display = Add<TextMesh>(w.countdown.gameObject, "Display");
        w.mainButton = Child(root, "StarterPackButton");
        Set(w, "carFocusSlots", Slots(go, "CarFocusSlot", 3));
        Set(w, "noCarSlots", Slots(go, "NoCarSlot", 2));
        Set(w, "noCarSlots3", Slots(go, "NoCarSlot3_", 3));
        GameObject preview = Child(go, "PreviewGenerator");
        Set(w, "previewGenerator", preview);
        Set(w, "previewGeneratorCarSlot", Child(preview, "CarSlot").transform);
        Buttons(w, go, "HideAction", "BuyAction");
        return w;
    }

    static StarterPackWindow.CurrencyGroup CurrencyGroup(GameObject parent, string name) {
        StarterPackWindow.CurrencyGroup group = new StarterPackWindow.CurrencyGroup();
        group.group = Child(parent, name);
        group.pic = Child(group.group, "Pic");
        group.display = Add<TMProFontLabel>(group.group, "Display");
        return group;
    }

    static InitialNameWindow BuildNameWindow(GameObject root) {
        InitialNameWindow w = Window<InitialNameWindow>(root, "InitialNameWindow");
        GameObject go = w.gameObject;
        w.nameField = Add<OnScreenKeyboardField>(go, "NameField");
        w.nameField.label = Add<TextMeshPro>(w.nameField.gameObject, "Text");
        w.gPlusButton = Child(go, "GPGSButton");
        Set(w, "gpgsButtonLabel", Label<TMProLocalizedLabel>(w.gPlusButton, "Label", "name_choose_login_with"));
        Set(w, "gpgsUnderlay", Add<SpriteRenderer>(w.gPlusButton, "Underlay"));
        Set(w, "basicUnderlayMaterial", new Material((Shader)null) { name = "Basic" });
        Set(w, "grayUnderlayMaterial", new Material((Shader)null) { name = "Gray" });
        w.fbButton = Child(go, "FBButton");
        Set(w, "fbLoginBonusLabel", Label<TMProLocalizedLabel>(w.fbButton, "Bonus"));
        Buttons(w, go, "NameAction", "ConfirmAction", "SkipAction", "LoginGPlusAction", "LoginFBAction", "PrivacyPolicy");
        return w;
    }

    static RaterWindow BuildRaterWindow(GameObject root) {
        RaterWindow w = Window<RaterWindow>(root, "RaterWindow");
        w.mainGroup = Child(w.gameObject, "Main");
        Label<TMProLocalizedLabel>(w.mainGroup, "Body", "rater_body");
        w.thanksGroup = Child(w.gameObject, "Thanks");
        Label<TMProLocalizedLabel>(w.thanksGroup, "Body", "rater_thanks");
        Buttons(w, w.mainGroup, "NoAction", "LowAction", "HighAction");
        Buttons(w, w.thanksGroup, "ThanksAction");
        return w;
    }

    static CreditsWindow BuildCreditsWindow(GameObject root) {
        CreditsWindow w = Window<CreditsWindow>(root, "CreditsWindow");
        w.roller = Add<VerticalRoller>(w.gameObject, "Roller");
        w.label = Add<TextMeshPro>(w.roller.gameObject, "Text");
        Buttons(w, w.gameObject, "HideAction");
        return w;
    }

    static SocialPromotionWindow BuildSocialPromotionWindow(GameObject root) {
        // Closed, the panel waits right of the screen with its tab in the menu bar; open, it slides in
        // and its lock, behind the tab and in front of the rest, takes every other touch.
        SocialPromotionWindow w = Add<SocialPromotionWindow>(root, "SocialPromotionWindow", MenuBarAssets.SocialTab.x + 310 - 960);
        w.buttonOn = Child(w.gameObject, "ButtonOn", -310, MenuBarAssets.Y, -6);
        Button(w.buttonOn, "Hide", w.gameObject, 120, 100);
        w.buttonOff = Child(w.gameObject, "ButtonOff", -310, MenuBarAssets.Y, -6);
        Button(w.buttonOff, "Show", w.gameObject, 120, 100);
        Child(w.buttonOff, "Badge");
        w.lockCol = Add<BoxCollider>(w.gameObject, "Lock");
        w.lockCol.transform.localPosition = new Vector3(0, 0, -5);
        w.lockCol.size = new Vector3(4000, 1080, 1);
        w.underlay = Child(w.gameObject, "Underlay");
        w.Hide();
        return w;
    }

    static FuelCountdownDisplay BuildFuelDisplay(GameObject root) {
        FuelCountdownDisplay d = Add<FuelCountdownDisplay>(root, "FuelCountdown");
        d.display = Label<TMProLocalizedLabel>(d.gameObject, "Display", "fuel_next_in");
        return d;
    }
}
