/*
 * Drives the menu's car screens through the engine host: each test resets the host, loads the
 * start scene, then feeds pointer taps and fixed time steps and checks the showcase, the garage
 * list, the customize pane, the delivery window and the race car. StartMenu must run first in
 * every test, because it resets shared state and makes car_01 the current car. Tap, Step and Swipe
 * only move the pointer and game time after that. Find returns the first object of a type,
 * inactive ones included, so each test relies on the scene holding one showcase, pane or
 * generator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CarsTests {
    /// <summary>
    /// Resets the host and runs device before any asset or scene exists, which is where the
    /// narrow-screen case changes the resolution. It then registers assets and loads the start
    /// scene. The two 0.02 s steps run before CarManager.Instance is touched. Adding car_01 and
    /// making it current lets each test begin from the same car.
    /// </summary>
    static void StartMenu(System.Action device = null) {
        EngineHost.Reset();
        device?.Invoke();
        GameAssets.RegisterAll();
        SceneManager.LoadScene(GameAssets.StartScene);
        EngineHost.Step(0.02f);
        EngineHost.Step(0.02f);
        CarManager.Instance.AddPlayerCar("car_01");
        CarManager.Instance.CurrentPlayerCarId = "car_01";
    }

    static T Find<T>() where T : Object {
        // Passing true includes inactive objects. Indexing [0] throws when there is none, so a
        // missing pane fails the test here.
        return Object.FindObjectsOfType<T>(true)[0];
    }

    static void Step(float seconds) {
        // Rounds up to whole 0.05 s steps: Step(1f) runs 20 of them. Because t is a float sum of
        // 0.05, a total such as 1.2 can end up one step longer.
        for (float t = 0; t < seconds; t += 0.05f) {
            EngineHost.Step(0.05f);
        }
    }

    static Material Paint(CarModel model) {
        // Only the first colorable renderer is inspected. Its material getter gives that
        // renderer's own material instance, which holds the paint parameters checked by the tests.
        return model.colorableRenderers[0].material;
    }

    /// <summary>
    /// Press, step, release, step at one screen pixel, so a UI click finishes within 0.04 s of game
    /// time.
    /// </summary>
    static void Tap(Vector2 position) {
        EngineHost.SetPointer(position, true);
        EngineHost.Step(0.02f);
        EngineHost.SetPointer(position, false);
        EngineHost.Step(0.02f);
    }

    [Fact]
    public void GarageShowsAndSwitchesCarsWithPreviewsAndOrbits() {
        StartMenu();
        CarManager.Instance.AddPlayerCar("car_03");
        Tap(MenuBarAssets.Garage);
        Step(1f);
        CarShowcase showcase = Find<CarShowcase>();
        // Before any choice the showcase holds car_01's model, which is named Car_12.
        Assert.Equal("Car_12", showcase.spawnPoint.GetComponentInChildren<CarModel>().name);
        CompactList list = Find<GaragePane>().carList;
        Assert.Equal(new[] { "car_01", "car_03" }, list.items.ConvertAll(i => i.itemId));
        // car_01 sits one item width left of car_03, which is at local x 0.
        Assert.Equal(new[] { -list.items[0].width, 0f }, list.items.ConvertAll(i => i.transform.localPosition.x));
        // Each item gets its own render-texture preview, 256 pixels wide. The generator keeps no
        // car model once the previews are made.
        Assert.All(list.items, i => Assert.IsType<RenderTexture>(i.pic.material.mainTexture));
        Assert.NotSame(list.items[0].pic.material.mainTexture, list.items[1].pic.material.mainTexture);
        Assert.Equal(256, list.items[1].pic.material.mainTexture.width);
        Assert.Null(Find<CarPreviewGenerator>().GetComponentInChildren<CarModel>());
        // Unselected items are drawn at half alpha.
        Assert.Equal(0.5f, list.items[1].pic.color.a);

        CarModel first = showcase.spawnPoint.GetComponentInChildren<CarModel>();
        // Item positions are in the Menu's UI space, pixels from the screen centre. Adding 960,
        // 540 turns one into a screen pixel on the default screen.
        Tap((Vector2)list.items[1].transform.position + new Vector2(960, 540));
        Assert.Equal("car_03", CarManager.Instance.CurrentPlayerCarId);
        Assert.Equal(1f, list.items[1].pic.color.a);
        Assert.Equal(0.5f, list.items[0].pic.color.a);
        CarModel model = showcase.spawnPoint.GetComponentInChildren<CarModel>();
        Assert.Equal("Car_33", model.name);
        // A destroyed Unity object tests false, so the old model was destroyed, not merely hidden.
        Assert.False(first);
        Assert.Equal(-0.2f, model.licenseRenderer.material.mainTextureOffset.y, 3);
        Step(1.2f);
        Vector3 cam = showcase.currentCameraTransform.localPosition;
        // The camera position is checked within a range rather than at a point. cam is kept to
        // compare the height Customize uses later.
        Assert.True(cam.x > -5.5f && cam.x < -5.4f && cam.y > 1.7f && cam.y < 1.8f, cam.ToString());

        // Swipes at a phone's 60 frames a second: across the screen the car turns about half a turn
        // its way, many times its idle drift; a short vertical swipe tilts it to the clamp.
        float idle = Swipe(showcase, null, Vector2.zero);
        // Swipes 1300 pixels right from x 200 over 60 frames. The resulting turn must exceed ten
        // times the drift measured over the same 121 untouched frames.
        float turn = Swipe(showcase, new Vector2(200, 700), new Vector2(1300, 0));
        Assert.True(turn > 10 * idle);
        // The mirrored swipe must turn the other way by the same margin.
        Assert.True(Swipe(showcase, new Vector2(1500, 700), new Vector2(-1300, 0)) < -10 * idle);
        Swipe(showcase, new Vector2(300, 300), new Vector2(0, 300));
        // A 300-pixel upward move is enough to pin the pivot's z angle at maxCameraXRot, to two
        // decimals.
        Assert.Equal(showcase.maxCameraXRot, showcase.currentCameraPivot.localEulerAngles.z, 2);
        // Customize shows the car from the same resting height.
        Tap(MenuBarAssets.Customize);
        Step(1.2f);
        // Compared to one decimal place only.
        Assert.Equal(cam.y, showcase.currentCameraTransform.localPosition.y, 1);

        MenuControl.instance.ShowPane(PaneType.Map);
        Assert.False(showcase.gameObject.activeSelf);

        // On a narrower screen the same swipe in proportion turns the car as far.
        StartMenu(() => Screen.SetResolution(1440, 1080, true));
        // The Garage button's x offset from the centre is scaled by 1440 / 1920 = 0.75 around the
        // new centre, 720. y is unchanged.
        Tap(new Vector2(720 + (MenuBarAssets.Garage.x - 960) * 0.75f, MenuBarAssets.Garage.y));
        Step(1f);
        // 150 = 200 × 0.75 and 975 = 1300 × 0.75, so this is the same swipe in proportion.
        // Precision 0 compares whole degrees.
        Assert.Equal(turn, Swipe(Find<CarShowcase>(), new Vector2(150, 700), new Vector2(975, 0)), 0);
    }

    // Holds the pointer from start over a second while moving it by move (or leaves the screen untouched
    // when start is null), then lets go for a second; the car's turn in degrees.
    static float Swipe(CarShowcase showcase, Vector2? start, Vector2 move) {
        float turn = 0;
        // Runs 121 frames of 1/60 s. Frames 0 to 60 hold the pointer while move is spread evenly,
        // so it reaches start + move at frame 60, where it is let go. Frames 61 to 120 leave it
        // released, so any coasting is counted too.
        for (int i = 0; i <= 120; i++) {
            if (start.HasValue)
                EngineHost.SetPointer(start.Value + move * Mathf.Min(i, 60) / 60, i <= 60);
            float yaw = showcase.currentCameraPivot.localEulerAngles.y;
            EngineHost.Step(1 / 60f);
            // DeltaAngle gives the signed shortest step for each frame. Crossing 0/360 adds no
            // jump, and a total turn past 180 degrees still sums correctly.
            turn += Mathf.DeltaAngle(yaw, showcase.currentCameraPivot.localEulerAngles.y);
        }
        return turn;
    }

    // A tap at a point of the Menu's UI space (pixels from the screen centre).
    static void Tap(float x, float y) {
        // Integer halves of the screen size: on a 1920-wide screen, x 0 maps to pixel 960.
        Tap(new Vector2(x + Screen.width / 2, y + Screen.height / 2));
    }

    [Fact]
    public void CustomizePicksShowOnTheShowcaseAreSavedAndRaced() {
        StartMenu();
        Tap(MenuBarAssets.Customize);
        Step(1f);
        CarModel model = Find<CarShowcase>().spawnPoint.GetComponentInChildren<CarModel>();
        // In the showcase the driver is hidden and the front wheels are turned 15 degrees.
        Assert.False(model.driver.gameObject.activeSelf);
        Assert.Equal(15f, model.frontWheelGroupL.localEulerAngles.y, 3);
        // The old part group is kept so the test can check later that it was destroyed.
        Transform partGroup = model.currentPartGroup;
        // Together these taps give colour 1, decal colour 3, decal 2 and the high spoiler. Which
        // tap sets which value is not checked on its own.
        Tap(-640 + 90, -420);
        Tap(270, -420);
        Tap(-550, -500);
        Tap(0, -500);
        PlayerCar car = CarManager.Instance.CurrentPlayerCar;
        Assert.Equal(new object[] { 1, 3, 2, "spoiler_high" }, new object[] { car.currentColorId, car.currentDecalColorId, car.currentDecalIndex, car.currentPartGroupId });
        // The pick is already in the saved PlayerData string, as a currentPartGroupId element.
        Assert.Contains("<currentPartGroupId>spoiler_high</currentPartGroupId>", PlayerPrefs.GetString("PlayerData"));
        Material paint = Paint(model);
        // The second swatch of the picker matches currentColorId 1.
        Color swatch = Find<CustomizePane>().colorPicker.scrollList.content.GetChild(1).GetComponent<ColorPickerElement>().sprite.color;
        Assert.Equal(swatch, paint.GetColor("_Color0"));
        // Assert.Same requires the very texture object the manager returns for decal "3".
        Assert.Same(CarManager.Instance.GetDecal("3").GetTexture(), paint.GetTexture("_DecalTex"));
        Assert.Equal(CarManager.Instance.GetDecalColor(3), paint.GetColor("_DecalColor"));
        Assert.Equal("Car_12_SpoilerHigh", model.currentPartGroup.name);
        // The new group hangs under bodyGroup, and the replaced one now tests false as destroyed.
        Assert.True(model.currentPartGroup.parent == model.bodyGroup && !partGroup);
        Assert.NotNull(paint.GetTexture("_AO_Tex"));
        // In the menu the car uses the garage glass and the garage shadow.
        Assert.Same(CarMaterialHolder.Instance.glassInGarage, model.glassRenderers[0].sharedMaterial);
        Assert.True(model.shadowInGarage.activeSelf && !model.shadowInGame.activeSelf);
        Tap(MenuBarAssets.Garage);
        // The Garage check comes straight after the tap's own two steps, so the spoiler is already
        // on the shown model.
        Assert.Equal("Car_12_SpoilerHigh", Find<CarShowcase>().spawnPoint.GetComponentInChildren<CarModel>().currentPartGroup.name);
        Tap(MenuBarAssets.Customize);
        Step(1f);
        HorizontalScrollList colors = Find<CustomizePane>().colorPicker.scrollList;
        // The colour list holds one element per colour of the car and scrolls to element 1, so its
        // content sits one element width to the left.
        Assert.Equal(new[] { car.Data.colors.Length, 1 }, new[] { colors.content.childCount, colors.CurrentElement });
        Assert.Equal(-colors.elementWidth, colors.content.localPosition.x, 2);

        TutorialManager.Instance.Step = TutorialStep.Done;
        MenuControl.instance.GoRace(RaceManager.Instance.GetTierData(1).influenceRaceGroup.races[0].Clone());
        Step(2f);
        // In the race scene the player car's model gets the same paint, decal and part group, so
        // the picks carry over.
        model = Object.FindObjectOfType<RaceControl>().playerCar.GetComponentInChildren<CarModel>();
        paint = Paint(model);
        Assert.Equal(swatch, paint.GetColor("_Color0"));
        Assert.Same(CarManager.Instance.GetDecal("3").GetTexture(), paint.GetTexture("_DecalTex"));
        Assert.Equal(CarManager.Instance.GetDecalColor(3), paint.GetColor("_DecalColor"));
        Assert.Equal("Car_12_SpoilerHigh", model.currentPartGroup.name);
    }

    [Fact]
    public void UpgradeBoughtIsDeliveredUnlockedAndFitted() {
        StartMenu();
        Tap(MenuBarAssets.Customize);
        EngineHost.Step(0.02f);
        CarUpgradeStatus engine = CarManager.Instance.CurrentPlayerCar.upgradeStatuses[UpgradeType.Engine];
        DeliveryWindow window = DeliveryWindow.instance;
        // Adds the difference, so the balance is exactly 499 whatever it was before. The purchase
        // further down takes all 500.
        PlayerData.AddCurrency(CurrencyType.Standard, 499 - PlayerData.GetCurrency(CurrencyType.Standard));
        // As the asserted sprite and levels show, the tap at 890, 30 buys the engine stage.
        Tap(890, 30);
        Assert.Equal("Not enough funds", Object.FindObjectOfType<Popup>().label.text);
        Assert.Equal(499, PlayerData.GetCurrency(CurrencyType.Standard));
        // A refused purchase keeps the balance and opens no delivery window.
        Assert.False(window.IsActive());

        PlayerData.AddCurrency(CurrencyType.Standard, 1);
        Tap(890, 30);
        Assert.Equal(0, PlayerData.GetCurrency(CurrencyType.Standard));
        Assert.True(window.confirmationGroup.activeSelf && window.IsActive());
        Assert.Same(MenuSprites.GetUpgradeSprite(UpgradeType.Engine, 1), window.pic.sprite);
        PlayerData.AddCurrency(CurrencyType.Standard, 1200);
        // Another tap while the window is open takes nothing from the 1200.
        Tap(890, 30);
        Assert.Equal(1200, PlayerData.GetCurrency(CurrencyType.Standard));
        // One 600 s step covers the delivery wait; the short step after it lets the delivered
        // state show.
        EngineHost.Step(600);
        EngineHost.Step(0.02f);
        // The delivery both unlocks level 1 and fits it.
        Assert.Equal(new[] { 1, 1 }, new[] { engine.UnlockedLevel, engine.UsedLevel });
        Assert.True(window.deliveredGroup.activeSelf && window.IsActive());
        Assert.Equal("Stage 1 of 1 unlocked", Find<CustomizePane>().upgradeItems[(int)UpgradeType.Engine].stageDisplay.text);
    }
}
