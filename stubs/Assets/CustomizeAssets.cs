// Placeholder content (blank art) for the Menu's Customize pane: paint and decal colour pickers, decal and part group lists, upgrade rows.
using MIVEFEN.Localization;
using UnityEngine;
using static GameAssets;

public static class CustomizeAssets {
    const float Z = -5;

    public static void Register() {
        GameObject item = Prefab("CustomizeListItem");
        CompactListItem listItem = item.AddComponent<CompactListItem>();
        listItem.width = 100;
        listItem.pic = item.AddComponent<SpriteRenderer>();
        listItem.pic.sprite = Blank("item");
        Button(item, "PressedAction", null, 90, 70);
        EngineHost.RegisterPrefab("Prefabs/CustomizeListItem", item);
        MenuBuilders.Add(() => BuildPane(item));
    }

    // The lists in the bottom strip, the upgrade rows in the right column.
    static void BuildPane(GameObject itemPrefab) {
        GameObject pane = MenuControl.instance.panes[(int)PaneType.Customize];
        CustomizePane control = pane.AddComponent<CustomizePane>();
        control.showcase = Object.FindObjectOfType<CarShowcase>();
        Camera cam = Object.FindObjectOfType<MTouchSCamController>().cam;
        control.colorPicker = Picker(pane, "ColorPicker", -640, -420, cam);
        control.decalColorPicker = Picker(pane, "DecalColorPicker", 0, -420, cam);
        control.decalList = Child(pane, "DecalList", -600, -500, Z).AddComponent<CompactList>();
        control.decalList.itemPrefab = itemPrefab;
        control.partGroupList = Child(pane, "PartGroupList", 0, -500, Z).AddComponent<CompactList>();
        control.partGroupList.itemPrefab = itemPrefab;
        control.upgradeItems = new CustomizeUpgradeItem[System.Enum.GetValues(typeof(UpgradeType)).Length];
        for (int i = 0; i < control.upgradeItems.Length; i++) {
            CustomizeUpgradeItem row = Child(pane, "Upgrade" + i, 830, 330 - 100 * i, Z).AddComponent<CustomizeUpgradeItem>();
            row.pic = Add<SpriteRenderer>(row.gameObject, "Pic", -90);
            row.stageDisplay = Add<TMLocalizedLabel>(row.gameObject, "Stage", -20);
            row.stageDisplay.localizationId = "customize_stage";
            row.buyButton = Add<PriceButton>(row.gameObject, "Buy", 60);
            row.buyButton.display = Add<TMProFontLabel>(row.buyButton.gameObject, "Price");
            Button(row.buyButton.gameObject, "BuyAction", row.gameObject, 120, 80);
            control.upgradeItems[i] = row;
        }
    }

    static ColorPicker Picker(GameObject pane, string name, float x, float y, Camera cam) {
        ColorPicker picker = Child(pane, name, x, y, Z).AddComponent<ColorPicker>();
        picker.scrollList = Button<HorizontalScrollList>(Child(picker.gameObject, "ScrollList"), null, null, 630, 70);
        picker.scrollList.elementWidth = 90;
        picker.scrollList.touchCamera = cam;
        picker.scrollList.content = Child(picker.scrollList.gameObject, "Content").transform;
        return picker;
    }
}
