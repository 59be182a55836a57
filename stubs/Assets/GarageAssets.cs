// Placeholder content (blank art) for the Menu's Garage pane: the car list and its item, the dealer's controls and the delivery button group.
using MIVEFEN.Localization;
using UnityEngine;
using static GameAssets;

public static class GarageAssets {
    const string ItemPath = "Prefabs/GarageListItem";

    public static void Register() {
        GameObject item = Prefab("GarageListItem");
        CompactListItem listItem = item.AddComponent<CompactListItem>();
        listItem.width = 220;
        listItem.pic = Add<SpriteRenderer>(item, "Pic");
        listItem.pic.sharedMaterial = new Material((Shader)null) { name = "Preview" };
        Button(item, "PressedAction", null, 200, 140);
        EngineHost.RegisterPrefab(ItemPath, item);
        MenuBuilders.Add(BuildGarage);
    }

    // Pane controls lie at z -5: in front of the showcase's drag area, behind the windows' buttons.
    static GameObject Control(GameObject parent, string name, string method, GameObject target, float y) {
        GameObject go = Child(parent, name, 830, y, -5);
        Button(go, method, target, 200, 100);
        return go;
    }

    static PriceButton Price(GameObject go) {
        PriceButton button = go.AddComponent<PriceButton>();
        button.display = Add<TMProFontLabel>(go, "Label");
        return button;
    }

    static void BuildGarage() {
        GameObject pane = MenuControl.instance.panes[(int)PaneType.Garage];
        GaragePane garage = pane.AddComponent<GaragePane>();
        garage.showcase = Object.FindObjectsOfType<CarShowcase>(true)[0];
        garage.previewGenerator = Object.FindObjectsOfType<CarPreviewGenerator>(true)[0];

        garage.garageGroup = Child(pane, "Garage");
        garage.carList = Child(garage.garageGroup, "CarList", 0, -460, -5).AddComponent<CompactList>();
        garage.carList.itemPrefab = Resources.Load(ItemPath);
        Control(garage.garageGroup, "Dealer", "DealerAction", pane, 300);

        garage.dealerGroup = Child(pane, "Dealer", 0, 0, 0, false);
        garage.dealerCarNameDisplay = Add<TextMesh>(garage.dealerGroup, "CarName", 0, 380);
        Control(garage.dealerGroup, "Back", "BackAction", pane, 300);
        Control(garage.dealerGroup, "Next", "NextAction", pane, 150);
        Control(garage.dealerGroup, "Previous", "PreviousAction", pane, 0);
        garage.buyButton = Price(Control(garage.dealerGroup, "Buy", "BuyAction", pane, -150));

        DeliveryButtonGroup delivery = garage.deliveryButtonGroup = Add<DeliveryButtonGroup>(pane, "DeliveryButtonGroup");
        delivery.control = garage;
        delivery.button = Price(Control(delivery.gameObject, "Skip", "SkipDeliveryAction", delivery.gameObject, -260));
        delivery.timeDisplay = Add<TextMesh>(delivery.gameObject, "Time", 830, -340);
        delivery.SetActive(false);
    }
}
