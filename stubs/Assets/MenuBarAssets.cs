// Placeholder content (blank art) of the Menu scene's top strip: the pane, profile, offerwall, starter pack and options buttons, the fuel countdown, and the options and profile windows.
using TMPro;
using UnityEngine;
using static GameAssets;

public static class MenuBarAssets {
    public const float Y = 480;
    // Screen positions of the bar's buttons and of the social tab while the panel is closed.
    public static readonly Vector2 Map = At(-860), Garage = At(-730), Customize = At(-600), Profile = At(-470),
        Offers = At(300), StarterPack = At(430), Options = At(560), SocialTab = At(900);

    static Vector2 At(float x) {
        return new Vector2(x + 960, Y + 540);
    }

    static GameObject BarButton(GameObject go, string method, GameObject target, Vector2 at) {
        go.transform.localPosition = new Vector3(at.x - 960, Y, -2);
        Button(go, method, target, 120, 100);
        return go;
    }

    public static void Build(GameObject windows) {
        MenuBar bar = Add<MenuBar>(windows, "MenuBar");
        GameObject go = bar.gameObject;
        BarButton(Child(go, "Map"), "MapAction", go, Map);
        BarButton(Child(go, "Garage"), "GarageAction", go, Garage);
        BarButton(Child(go, "Customize"), "CustomizeAction", go, Customize);
        BarButton(Child(go, "Profile"), "ProfileAction", go, Profile);
        BarButton(Child(go, "Offers"), "OffersAction", go, Offers);
        BarButton(Child(go, "Options"), "OptionsAction", go, Options);
        bar.starterPackWindow = windows.GetComponentInChildren<StarterPackWindow>(true);
        bar.starterPackButton = BarButton(bar.starterPackWindow.mainButton, "StarterPackAction", go, StarterPack);
        bar.fuelCountdown = windows.GetComponentInChildren<FuelCountdownDisplay>(true);
        bar.fuelCountdown.transform.localPosition = new Vector3(0, Y, 0);
        bar.socialBadge = windows.GetComponentInChildren<SocialPromotionWindow>(true).buttonOff.transform.Find("Badge").gameObject;
        bar.nameWindow = windows.GetComponentInChildren<InitialNameWindow>(true);
        bar.raterWindow = windows.GetComponentInChildren<RaterWindow>(true);
        // The bar's windows open in front of those the menu opens by itself, the credits in front of the options, and
        // the rater in front of a delivery that came during the race it follows.
        CreditsWindow credits = windows.GetComponentInChildren<CreditsWindow>(true);
        credits.transform.localPosition = new Vector3(0, 0, -40);
        bar.raterWindow.transform.localPosition = new Vector3(0, 0, -10);
        bar.optionsWindow = BuildOptionsWindow(windows, credits);
        bar.profileWindow = BuildProfileWindow(windows);
        bar.optionsWindow.transform.localPosition = bar.profileWindow.transform.localPosition = new Vector3(0, 0, -20);
        bar.starterPackWindow.transform.localPosition = new Vector3(0, 0, -20);
        // Open, a bar window's lock over the strip, in front of the bar and the social tab, keeps them from opening another.
        foreach (Window w in new Window[] { bar.optionsWindow, bar.profileWindow, bar.starterPackWindow }) {
            Child(w.gameObject, "BarLock", 0, Y, 13).AddComponent<BoxCollider>().size = new Vector3(4000, 120, 1);
        }
    }

    static OptionsWindow BuildOptionsWindow(GameObject root, CreditsWindow credits) {
        OptionsWindow w = MenuAssets.Window<OptionsWindow>(root, "OptionsWindow");
        w.musicCheck = Child(w.gameObject, "MusicCheck");
        w.soundCheck = Child(w.gameObject, "SoundCheck");
        w.notificationsCheck = Child(w.gameObject, "NotificationsCheck");
        w.creditsWindow = credits;
        MenuAssets.Buttons(w, w.gameObject, "MusicAction", "SoundAction", "NotificationsAction", "CreditsAction", "HideAction");
        return w;
    }

    static ProfileWindow BuildProfileWindow(GameObject root) {
        ProfileWindow w = MenuAssets.Window<ProfileWindow>(root, "ProfileWindow");
        w.nameDisplay = Add<TextMesh>(w.gameObject, "Name", 0, 320);
        ProfileCarItem car = w.carItemTemplate = Child(w.gameObject, "CarItem", -300, 240, 0, false).AddComponent<ProfileCarItem>();
        car.nameDisplay = Add<TextMesh>(car.gameObject, "Name", -150);
        car.ratingDisplay = Add<TextMesh>(car.gameObject, "Rating");
        car.bestTimeDisplay = Add<TextMesh>(car.gameObject, "BestTime", 150);
        ProfileTierItem tier = w.tierItemTemplate = Child(w.gameObject, "TierItem", 300, 240, 0, false).AddComponent<ProfileTierItem>();
        tier.quarterTimeDisplay = Add<TextMeshPro>(tier.gameObject, "QuarterTime", -100);
        tier.halfTimeDisplay = Add<TextMeshPro>(tier.gameObject, "HalfTime", 100);
        MenuAssets.Buttons(w, w.gameObject, "HideAction");
        return w;
    }
}
